/*
 * Keeps one AudioSource in step with GameMaster: pauseable sources follow its pause flag, and
 * music sources ignore listener volume and switch on or off with the music setting.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour {

	public bool pauseable;
	public bool isMusic;
	
	private AudioSource _audio;

	// Use this for initialization
	void Start () {
		_audio = gameObject.GetComponent<AudioSource>();
		if ( isMusic ) _audio.ignoreListenerVolume = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Retries the lookup each frame until an AudioSource exists, since Start may have found
		// none.
		if ( !_audio ) {
			_audio = gameObject.GetComponent<AudioSource>();
		} else {
			if ( pauseable ) {
				if ( GameMaster.i.isPaused ) {
					_audio.Pause();
				} else {
					if ( !_audio.isPlaying ) _audio.UnPause();
				}
			}

			if ( isMusic ) {
				_audio.ignoreListenerVolume = true;

				if ( GameMaster.i.music && !_audio.enabled ) {
					_audio.enabled = true;
				} 
				
				if ( !GameMaster.i.music && _audio.enabled ) {
					_audio.enabled = false;
				}
			}
		}
	}
}
