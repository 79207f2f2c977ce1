// Framework: keeps a character idling while enabled: it replays the basic idle clip and now and then plays another idle clip of its set.
using UnityEngine;
using TallenorCommon.AnimationOrganization;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorRoleIdleAnimationPlayer : MonoBehaviour
    {
        // The chance that an ended idle clip is followed by one of the other idle clips.
        public float otherIdleChance = 0.3f;

        private TallenorRoleIdleAnimPlayerData mAnimPlayerData;
        private TallenorRoleIdleAnimData mCurrAnimData;

        void Update()
        {
            if (mCurrAnimData != null && GetComponent<Animation>().IsPlaying(mCurrAnimData.AnimName))
            {
                return;
            }
            SwitchAnimation(true);
        }

        public void UpdateAnimationDatas(TallenorRoleIdleAnimPlayerData pAnimPlayerData, bool pSwitchNow, bool pCrossFade)
        {
            mAnimPlayerData = pAnimPlayerData;
            mCurrAnimData = null;
            if (pSwitchNow)
            {
                SwitchAnimation(pCrossFade);
            }
        }

        // Starts the next idle clip now.
        public void SwitchAnimation(bool pCrossFade)
        {
            mCurrAnimData = null;
            if (mAnimPlayerData == null)
            {
                return;
            }

            TallenorRoleIdleAnimData tAnimData = mAnimPlayerData.BasicAnimData;
            TallenorRoleIdleAnimData[] tOthers = mAnimPlayerData.OtherAnimDatas;
            if (tOthers.Length > 0 && Random.value < otherIdleChance)
            {
                tAnimData = tOthers[Random.Range(0, tOthers.Length)];
            }

            if (tAnimData != null && TallenorAnimationClipPlayer.PlayOnce(GetComponent<Animation>(), tAnimData.AnimName, tAnimData.AnimClip, pCrossFade))
            {
                mCurrAnimData = tAnimData;
            }
        }

        public void StopAnimation()
        {
            if (mCurrAnimData != null)
            {
                GetComponent<Animation>().Stop(mCurrAnimData.AnimName);
                mCurrAnimData = null;
            }
        }
    }
}
