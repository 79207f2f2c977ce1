// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                MonoBehaviour tBehaviour = this as MonoBehaviour;
                if (tBehaviour != null && !mIsDestroyed)
                {
                    EngineLoop.Refresh(tBehaviour);
                }
            }
        }
    }
}
