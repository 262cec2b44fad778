using UnityEngine;
using System.Collections;

/// <summary>
/// Clouds covering one locked tier of the map. MainMap starts ParticleAndClouds by name when the
/// tier unlocks: the particles burst and the clouds fade away.
/// </summary>
public class Clouds_anims : MonoBehaviour
{
	public ParticleSystem particle;
	public GameObject[] clouds = new GameObject[0];
	public float fadeTime = 1.5f;

	public IEnumerator ParticleAndClouds()
	{
		yield return null;

		if (particle != null) {
			particle.Play();
		}

		for (int i = 0; i < clouds.Length; i++) {
			iTween.FadeTo(clouds[i], iTween.Hash("alpha", 0f, "time", fadeTime));
		}

		yield return new WaitForSeconds(fadeTime);

		for (int i = 0; i < clouds.Length; i++) {
			clouds[i].SetActive(false);
		}
	}
}
