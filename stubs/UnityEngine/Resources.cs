// Stand-in for UnityEngine.Resources (Unity engine): a table of registered assets, text files under Resources/, and blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] mTextExtensions = { ".json", ".txt", ".xml", ".bytes" };
        private static readonly Dictionary<string, Object> mAssets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> mPlaceholders = new Dictionary<string, Object>();

        // Registers an asset under the path the code loads; a GameObject becomes a prefab kept out of the scene.
        public static void Register(string pPath, Object pAsset)
        {
            mAssets[pPath] = pAsset;
            GameObject tPrefab = pAsset as GameObject;
            if (tPrefab != null)
            {
                tPrefab.transform.root.gameObject.mIsAsset = true;
                EngineLoop.RefreshTree(tPrefab.transform.root.gameObject);
            }
        }

        // The level asset registered under a level's name, or null.
        internal static GameObject LevelAsset(string pName)
        {
            Object tAsset;
            mAssets.TryGetValue(pName, out tAsset);
            return tAsset as GameObject;
        }

        public static Object Load(string pPath)
        {
            Object tAsset;
            if (mAssets.TryGetValue(pPath, out tAsset) && tAsset != null)
            {
                return tAsset;
            }
            tAsset = LoadText(pPath);
            if (tAsset == null)
            {
                // Unity returns null here without logging anything, while this stub also writes a
                // warning that names the path.
                Debug.LogWarning("Resources.Load: no asset at " + pPath);
            }
            return tAsset;
        }

        public static Object Load(string pPath, Type pType)
        {
            Object tAsset;
            if (mAssets.TryGetValue(pPath, out tAsset) && pType.IsInstanceOfType(tAsset) && tAsset != null)
            {
                return tAsset;
            }
            tAsset = LoadText(pPath);
            if (tAsset != null && pType.IsInstanceOfType(tAsset))
            {
                return tAsset;
            }
            // art comes back as a blank placeholder; prefabs, components and text need a real asset
            if (pType == typeof(Object) || pType == typeof(GameObject) || pType == typeof(TextAsset) || typeof(Component).IsAssignableFrom(pType) || !typeof(Object).IsAssignableFrom(pType) || pType.IsAbstract)
            {
                Debug.LogWarning("Resources.Load: no asset at " + pPath);
                return null;
            }
            // Unity returns null for a missing asset of any type, but this stub builds a blank
            // instance of the requested type. It names the instance after the file and keeps one
            // per path and type, so a later load returns the same object.
            string tKey = pPath + "|" + pType.FullName;
            if (!mPlaceholders.TryGetValue(tKey, out tAsset) || tAsset == null)
            {
                // a texture asset loads as a Texture2D, as in Unity
                tAsset = (Object)Activator.CreateInstance(pType == typeof(Texture) ? typeof(Texture2D) : pType, true);
                tAsset.name = Path.GetFileName(pPath);
                mPlaceholders[tKey] = tAsset;
            }
            return tAsset;
        }

        /// <summary>
        /// The body is empty, so the asset stays loaded, whereas Unity unloads it from memory.
        /// </summary>
        public static void UnloadAsset(Object pAsset)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        internal static void ResetRegistry()
        {
            mAssets.Clear();
            mPlaceholders.Clear();
        }

        private static Object LoadText(string pPath)
        {
            string tBase = Path.Combine(AppContext.BaseDirectory, "Resources", pPath);
            List<string> tCandidates = new List<string>();
            if (Array.IndexOf(mTextExtensions, Path.GetExtension(pPath).ToLowerInvariant()) >= 0)
            {
                tCandidates.Add(tBase);
            }
            foreach (string tExtension in mTextExtensions)
            {
                tCandidates.Add(tBase + tExtension);
            }
            foreach (string tFile in tCandidates)
            {
                if (File.Exists(tFile))
                {
                    TextAsset tText = new TextAsset(File.ReadAllText(tFile));
                    tText.name = Path.GetFileNameWithoutExtension(pPath);
                    return tText;
                }
            }
            return null;
        }
    }
}
