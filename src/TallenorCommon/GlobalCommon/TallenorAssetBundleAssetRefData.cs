// Framework: a shared asset out of the game's asset packs (found under its name in Resources), loaded on first use.
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    /// <summary>
    /// Wraps one asset in Resources that several users share, counted through the base class's use
    /// count.
    /// </summary>
    public class TallenorAssetBundleAssetRefData<T> : TallenorAssetRefData where T : Object
    {
        private string mAssetName;
        private T mAsset;

        public TallenorAssetBundleAssetRefData(string pAssetName)
        {
            mAssetName = pAssetName;
        }

        public override bool IsDownloaded
        {
            get { return true; }
        }

        /// <summary>
        /// Loads the asset on the first call or after a release. Each call adds one use, to be
        /// matched by UnuseAsset. The count still rises when the load finds nothing and null is
        /// returned.
        /// </summary>
        public T UseAsset()
        {
            if (mAsset == null)
            {
                mAsset = Resources.Load(mAssetName, typeof(T)) as T;
            }
            mUseCount++;
            return mAsset;
        }

        public void UnuseAsset()
        {
            // Extra UnuseAsset calls leave the count at zero.
            if (mUseCount > 0)
            {
                mUseCount--;
            }
        }

        protected override void ReleaseAsset()
        {
            if (mAsset != null)
            {
                Resources.UnloadAsset(mAsset);
                // Clearing the field makes the next UseAsset load the asset again.
                mAsset = null;
            }
        }
    }
}
