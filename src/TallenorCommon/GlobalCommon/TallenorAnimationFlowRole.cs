// Framework: one role (character object and the name of its root bone) taking part in an animation flow.
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
    public class TallenorAnimationFlowRole
    {
        private GameObject mRoleObject;
        private string mRootBoneName;

        public TallenorAnimationFlowRole(GameObject pRoleObject, string pRootBoneName)
        {
            mRoleObject = pRoleObject;
            mRootBoneName = pRootBoneName;
        }

        public GameObject RoleObject
        {
            get { return mRoleObject; }
        }
    }
}
