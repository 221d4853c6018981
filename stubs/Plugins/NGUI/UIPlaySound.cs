// Stand-in for NGUI's UIPlaySound, written for this project from its callers: no sound device, it records what it played.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	// For checks: name of the clip last played.
	public string lastPlayed;

	// Silent when there is no clip or the volume is (nearly) zero.
	public void Play()
	{
		if (audioClip == null || volume <= 0.01f) return;
		lastPlayed = audioClip.name;
	}
}
