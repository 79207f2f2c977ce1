/*
 * Ties a firework's sound to its particle effect. With music on, the sound starts after the
 * particle system's start delay; with music off, the AudioSource is removed.
 */
using UnityEngine;

public class GameFireWorkController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GetComponent<AudioSource>().playOnAwake = false;

        if (GameMainController.SharedController.MusicIsOn)
        {
            GetComponent<AudioSource>().PlayDelayed(GetComponent<ParticleSystem>().startDelay);
        }
        else
        {
            Destroy(GetComponent<AudioSource>());
        }
	}
}
