// Framework: turns the sounds under an object on or off (mutes its AudioSources, switches its NGUI click sounds).
using UnityEngine;

namespace TallenorCommon.Sound
{
    public static class TallenorSoundSwitch
    {
        public static void SwitchSounds(Transform pRootTrans, bool pEnabled)
        {
            if (pRootTrans == null)
            {
                return;
            }

            foreach (AudioSource tAudioSource in pRootTrans.GetComponentsInChildren<AudioSource>(true))
            {
                tAudioSource.mute = !pEnabled;
            }
            foreach (UIPlaySound tPlaySound in pRootTrans.GetComponentsInChildren<UIPlaySound>(true))
            {
                tPlaySound.enabled = pEnabled;
            }
        }
    }
}
