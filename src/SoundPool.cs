/*
 * Asset holding the music and sound effect clip arrays, exposed through getter-only properties
 * that return the arrays themselves.
 */
using UnityEngine;

public class SoundPool : ScriptableObject {
	[SerializeField]
	private AudioClip[] _bgm;
	[SerializeField]
	private AudioClip[] _se;

	public AudioClip[] Bgm{
		get {
			return _bgm;
		}
	}

	public AudioClip[] Se{
		get {
			return _se;
		}
	}
}
