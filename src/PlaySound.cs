/*
 * Plays or stops one named sound through SoundManager, as background music or as a sound effect
 * depending on _bgm, and can play it automatically whenever the object is enabled.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {
	[SerializeField]
	private bool _bgm;
	[SerializeField]
	private bool _onEnable;
	[SerializeField]
	private string _name = string.Empty;

	void OnEnable(){
		if(_onEnable){
			Play();
		}
	}

	public void Play() {
		if(_bgm){
			SoundManager.PlayBgm(this._name);
		}else{
			SoundManager.PlaySe(this._name);
		}
	}

	public void Stop() {
		if(_bgm){
			SoundManager.StopBgm();
		}else{
			SoundManager.StopSe(this._name);
		}
	}
}
