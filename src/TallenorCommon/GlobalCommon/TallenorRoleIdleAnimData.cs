// Framework: one character animation: its clip name, its optional sound and, optionally, the clip itself for a character that lacks it.
using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    [Serializable]
    public class TallenorRoleIdleAnimData
    {
        private string mAnimName;
        private TallenorRoleIdleAnimAudioData mAnimAudioData;
        private AnimationClip mAnimClip;

        public TallenorRoleIdleAnimData(string pAnimName, TallenorRoleIdleAnimAudioData pAnimAudioData, AnimationClip pAnimClip)
        {
            mAnimName = pAnimName;
            mAnimAudioData = pAnimAudioData;
            mAnimClip = pAnimClip;
        }

        public string AnimName
        {
            get { return mAnimName; }
        }

        public TallenorRoleIdleAnimAudioData AnimAudioData
        {
            get { return mAnimAudioData; }
        }

        public AnimationClip AnimClip
        {
            get { return mAnimClip; }
        }
    }
}
