// Stand-in for the ads/analytics SDK's PsdkSingleton<T> (Unity plug-in): one component of T on its own GameObject, made on first use and kept across levels.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PsdkSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T mInstance;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(mInstance.gameObject);
                }
                return mInstance;
            }
        }
    }
}
