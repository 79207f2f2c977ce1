/*
 * Plays a role animation, optionally paired with one on the main character, while the interaction
 * runs. The main character's navigation agent and idle animation players are paused during
 * playback. The coroutine moves the main character to the trigger position, facing opposite this
 * object, then starts both clips and optional sound. It polls every frame until the clips stop,
 * and handles an interruption request by stopping clips and audio. Afterwards it re-enables what
 * it disabled.
 */
using UnityEngine;
using System.Collections;

using TallenorCommon.GlobalCommon;

public class GameSceneContentInteractionPlayRoleAnimation : GameSceneContentInteraction
{
    public Animation roleAnim;
    public string roleAnimName;
    public bool playWithMainCharacter = false;
    public Animation mainCharacterAnim;
    public string mainCharacterAnimName;

    public AudioClip animAudioClip;



	protected override IEnumerator ProcessInteraction () 
    {
        // A missing Animation or clip ends the coroutine before anything is disabled or moved, so
        // nothing needs restoring.
        if (roleAnim == null)
        {
            yield break;
        }
        AnimationClip animClip = roleAnim.GetClip(roleAnimName);
        if (animClip == null)
        {
            yield break;
        }

        
        

        NavMeshAgent mainCharacterAgent = null;
        if (playWithMainCharacter)
        {

            mainCharacterAgent = TallenorGlobalDefs.FindInParents<NavMeshAgent>(mainCharacterAnim.gameObject);
        }

        // The agent stays off for the whole playback and is re-enabled after the wait loop; a null
        // agent is skipped in both places.
        if (mainCharacterAgent != null)
        {
            mainCharacterAgent.enabled = false;
        }
        

        TallenorRoleIdleAnimationPlayer mainCharacterAnimPlayer = null;
        if (playWithMainCharacter)
        {
            mainCharacterAnimPlayer = mainCharacterAnim.GetComponent<TallenorRoleIdleAnimationPlayer>();
        }
        if (mainCharacterAnimPlayer != null)
        {
            mainCharacterAnimPlayer.StopAnimation();
            mainCharacterAnimPlayer.enabled = false;
        }



        TallenorRoleIdleAnimationPlayer animPlayer = roleAnim.GetComponent<TallenorRoleIdleAnimationPlayer>();

        
        if (animPlayer != null)
        {
            animPlayer.StopAnimation();
            animPlayer.enabled = false;
        }
        
        // arrange position here
        if (playWithMainCharacter)
        {
            // change target position first
            // to form pair with rope swing position, so need offset
            Vector3 targetPos = TargetTriggerPosition;
            // X and z come from the trigger position, while y adds the target's current height to
            // it: trigger y 0.5 with the target at y 2 gives 2.5.
            targetPos.y += targetTrans.position.y;
            targetTrans.position = targetPos;

            // change target player direction, face same direction
            Vector3 targetEulerAngles = transform.eulerAngles;
            // The yaw is turned half a turn from this object's, so 30 becomes 210; WrapAngle
            // brings sums past 360, such as 270 plus 180, back into range.
            targetEulerAngles.y = TallenorGlobalDefs.WrapAngle(targetEulerAngles.y + 180);
            targetTrans.eulerAngles = targetEulerAngles;



            mainCharacterAnim.Play(mainCharacterAnimName);
        }
        roleAnim.Play(roleAnimName);
       
		// Sound plays once, and only when the music setting is on and this object has an
		// AudioSource.
		if (TallenorGlobalDefs.Settings_MusicIsOn  &&  GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().clip = animAudioClip;
            GetComponent<AudioSource>().loop = false;
            GetComponent<AudioSource>().Play();
        }

        

        // The main character's clip only keeps the loop going when playWithMainCharacter is set.
        while ( roleAnim.IsPlaying(roleAnimName) || (playWithMainCharacter &&   mainCharacterAnim.IsPlaying(mainCharacterAnimName)) )
        {
            yield return new WaitForEndOfFrame();

            // The request flag is cleared so it is handled once; stopping the clips makes the loop
            // condition false, ending the wait, and mIsInterrupted records the early end.
            if (mWantInterrputed)
            {
                mWantInterrputed = false;
                
                if (playWithMainCharacter)
                {
                    // stop animation
                    mainCharacterAnim.Stop(mainCharacterAnimName);
                }
                roleAnim.Stop(roleAnimName);
                if (GetComponent<AudioSource>() != null && GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Stop();
                }

                mIsInterrupted = true;
            }
        }

        // resume control
        if (mainCharacterAgent != null)
        {
            mainCharacterAgent.enabled = true;
        }
        // Each idle player is re-enabled before SwitchAnimation(true) is called on it, reversing
        // the stop-and-disable done before playback.
        if (mainCharacterAnimPlayer != null)
        {
            mainCharacterAnimPlayer.enabled = true;
            mainCharacterAnimPlayer.SwitchAnimation(true);
        }

        if (animPlayer != null)
        {
            animPlayer.enabled = true;
            animPlayer.SwitchAnimation(true);
        }
	}
}
