// Framework: the sound that goes with a character animation (a clip name in Resources, looping or not).
using System;

namespace TallenorCommon.GlobalCommon
{
    [Serializable]
    public class TallenorRoleIdleAnimAudioData
    {
        private string mAudioResourceName;
        private bool mAudioIsLoop;

        public TallenorRoleIdleAnimAudioData(string pAudioResourceName, bool pAudioIsLoop)
        {
            mAudioResourceName = pAudioResourceName;
            mAudioIsLoop = pAudioIsLoop;
        }

        public string AudioResourceName
        {
            get { return mAudioResourceName; }
        }

        public bool AudioIsLoop
        {
            get { return mAudioIsLoop; }
        }
    }
}
