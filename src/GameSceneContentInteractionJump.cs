/*
 * Trigger volume that hands this component to whichever racer enters it. A Player collider goes
 * through the race controller captured in Start from the shared instance, while an AIPlayer
 * collider's own controller is looked up among its children. The jump heights, limit flag and pass
 * speed are public settings carried on the component that is handed over.
 */
using UnityEngine;
using System.Collections;

public class GameSceneContentInteractionJump : MonoBehaviour
{
    GameRaceSceneManager mGameRaceController;


    public float mJumpTopPosY;
    public float mJumpFallPosY;
    public bool mIsLimitUse;
    public float mPassSpeed = 1.2f;

	// Use this for initialization
	void Start () 
    {
        if (GameRaceSceneManager.SharedRaceController != null)
        {
            mGameRaceController = GameRaceSceneManager.SharedRaceController;
        }
	}

    IEnumerator ProcessInteraction()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Colliders tagged anything other than Player or AIPlayer are ignored.
    /// </summary>
    void OnTriggerEnter(Collider pCollider)
    {
        GameSceneContentInteractionJump tTriggerInteraction = this.gameObject.GetComponent<GameSceneContentInteractionJump>();
        if (pCollider.tag == "Player")
        {

            mGameRaceController.InteractionJumpActive(tTriggerInteraction);
        }
        else if (pCollider.tag == "AIPlayer")
        {
            GameAIPlayerController tAIController = pCollider.GetComponentInChildren<GameAIPlayerController>();
            tAIController.InteractionJumpActive(tTriggerInteraction);

        }
    }
   
}
