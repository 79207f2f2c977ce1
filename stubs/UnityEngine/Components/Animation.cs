// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode: clips by name, play state timed by Time.time; moves nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Settable here so that a caller can give a clip its duration. In Unity,
        /// AnimationClip.length is read-only and comes from the clip's keyframes.
        /// </summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    // Serializable so that Instantiate copies the states with their Animation.
    [System.Serializable]
    public class AnimationState
    {
        private Animation mOwner;
        private float mSpeed = 1f;
        private float mStartTime;
        private float mStartOffset;
        private bool mPlaying;

        private AnimationState()
        {
        }

        internal AnimationState(Animation pOwner, string pName, AnimationClip pClip)
        {
            mOwner = pOwner;
            name = pName;
            clip = pClip;
        }

        public string name { get; private set; }
        public AnimationClip clip { get; internal set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public float speed
        {
            get { return mSpeed; }
            set
            {
                mStartOffset = time;
                mStartTime = Time.time;
                mSpeed = value;
            }
        }

        public float time
        {
            get { return mPlaying ? mStartOffset + (Time.time - mStartTime) * mSpeed : mStartOffset; }
            set
            {
                mStartOffset = value;
                mStartTime = Time.time;
            }
        }

        // Once/Default clips end when their length has passed at the state's speed; the others run until stopped.
        internal bool IsPlaying()
        {
            if (!mPlaying)
            {
                return false;
            }
            WrapMode tMode = wrapMode;
            if (tMode == WrapMode.Default && clip != null)
            {
                tMode = clip.wrapMode;
            }
            if (tMode == WrapMode.Default)
            {
                tMode = mOwner.wrapMode;
            }
            if (tMode == WrapMode.Loop || tMode == WrapMode.PingPong || tMode == WrapMode.ClampForever)
            {
                return true;
            }
            float tTime = time;
            return mSpeed > 0f ? tTime < length : (mSpeed == 0f || tTime > 0f);
        }

        internal void Start()
        {
            if (IsPlaying())
            {
                return;
            }
            mStartOffset = 0f;
            mStartTime = Time.time;
            mPlaying = true;
        }

        internal void Stop()
        {
            mPlaying = false;
            mStartOffset = 0f;
        }
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> mStates = new List<AnimationState>();
        private AnimationClip mClip;

        /// <summary>
        /// This class only stores the flag and never plays the default clip by itself, whereas
        /// Unity's Animation plays it when the object starts if this is true.
        /// </summary>
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        // The default clip; setting it also adds its state, as a clip assigned in a prefab has one.
        public AnimationClip clip
        {
            get { return mClip; }
            set
            {
                mClip = value;
                if (value != null && this[value.name] == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string pName]
        {
            get { return mStates.Find(pState => pState.name == pName); }
        }

        public bool isPlaying
        {
            get { return mStates.Exists(pState => pState.IsPlaying()); }
        }

        // Stands in for the clips a prefab's Animation lists; tests fill it.
        public void AddClip(AnimationClip pClip, string pName)
        {
            AnimationState tState = this[pName];
            if (tState != null)
            {
                tState.clip = pClip;
                return;
            }
            mStates.Add(new AnimationState(this, pName, pClip));
        }

        public AnimationClip GetClip(string pName)
        {
            AnimationState tState = this[pName];
            return tState != null ? tState.clip : null;
        }

        public bool IsPlaying(string pName)
        {
            AnimationState tState = this[pName];
            return tState != null && tState.IsPlaying();
        }

        public bool Play()
        {
            return mClip != null && Play(mClip.name);
        }

        public bool Play(string pName)
        {
            AnimationState tState = this[pName];
            if (tState == null)
            {
                Debug.LogWarning("The animation state " + pName + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState tOther in mStates)
            {
                if (tOther != tState)
                {
                    tOther.Stop();
                }
            }
            tState.Start();
            return true;
        }

        public void CrossFade(string pName, float pFadeLength = 0.3f)
        {
            // Switches straight to the named state: nothing is blended and pFadeLength is ignored.
            // Unity instead fades the other states out and this one in over that many seconds.
            Play(pName);
        }

        public void Stop()
        {
            mStates.ForEach(pState => pState.Stop());
        }

        public void Stop(string pName)
        {
            AnimationState tState = this[pName];
            if (tState != null)
            {
                tState.Stop();
            }
        }

        public void Rewind()
        {
            mStates.ForEach(pState => pState.time = 0f);
        }

        public void Rewind(string pName)
        {
            AnimationState tState = this[pName];
            if (tState != null)
            {
                tState.time = 0f;
            }
        }
    }
}
