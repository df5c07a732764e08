/*
 * Plays the "bo" sound effect through SoundManager when Play is invoked.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {
	public void Play()
	{
		SoundManager.PlaySe("bo");
	}
}
