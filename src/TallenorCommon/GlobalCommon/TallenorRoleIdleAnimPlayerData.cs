// Framework: a character's idle animation set: the basic idle clip and the other idle clips played now and then.
using System;

namespace TallenorCommon.GlobalCommon
{
    [Serializable]
    public class TallenorRoleIdleAnimPlayerData
    {
        private TallenorRoleIdleAnimData mBasicAnimData;
        private TallenorRoleIdleAnimData[] mOtherAnimDatas;

        public TallenorRoleIdleAnimPlayerData(TallenorRoleIdleAnimData pBasicAnimData, params TallenorRoleIdleAnimData[] pOtherAnimDatas)
        {
            mBasicAnimData = pBasicAnimData;
            mOtherAnimDatas = pOtherAnimDatas ?? new TallenorRoleIdleAnimData[0];
        }

        public TallenorRoleIdleAnimData BasicAnimData
        {
            get { return mBasicAnimData; }
        }

        public TallenorRoleIdleAnimData[] OtherAnimDatas
        {
            get { return mOtherAnimDatas; }
        }
    }
}
