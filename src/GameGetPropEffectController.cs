using UnityEngine;
using System.Collections;

/// <summary>
/// The "got a coin / prop" effect on the racing pony: plays its particles.
/// </summary>
public class GameGetPropEffectController : MonoBehaviour
{
	public void PlayEffct(bool pPlay)
	{
		foreach (ParticleSystem tParticle in GetComponentsInChildren<ParticleSystem>())
		{
			if (pPlay)
			{
				tParticle.Play();
			}
			else
			{
				tParticle.Stop();
			}
		}
	}
}
