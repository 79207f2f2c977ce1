// Framework: plays one named clip once on a character's Animation, adding the clip first when the Animation lacks it.
using UnityEngine;

namespace TallenorCommon.AnimationOrganization
{
    public static class TallenorAnimationClipPlayer
    {
        public static bool PlayOnce(Animation pAnimation, string pClipName, AnimationClip pClip, bool pCrossFade)
        {
            if (pAnimation == null || string.IsNullOrEmpty(pClipName))
            {
                return false;
            }
            if (pAnimation[pClipName] == null)
            {
                if (pClip == null)
                {
                    return false;
                }
                pAnimation.AddClip(pClip, pClipName);
            }

            pAnimation[pClipName].wrapMode = WrapMode.Once;
            if (pCrossFade)
            {
                pAnimation.CrossFade(pClipName);
            }
            else
            {
                pAnimation.Play(pClipName);
            }
            return true;
        }
    }
}
