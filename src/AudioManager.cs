/*
 * Owns the background-music AudioSource, adding one if the object lacks it, and while enabled
 * polls GameMaster every 0.43 seconds to apply the music, pause and sfx settings. The public
 * methods start, stop, pause or resume playback directly.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {
	public bool mute;
	public float musicVolume = 1f;
	public float masterVolume;

	public AudioClip[] BGMusic;
	private AudioSource _audio;
	
	void Awake () {	
		_audio = gameObject.GetComponent<AudioSource>();
		if ( !_audio ) {
			_audio = gameObject.AddComponent<AudioSource>();
		}
		
		_audio.ignoreListenerVolume = true;
		_audio.loop = true;
		_audio.volume = musicVolume;
	}
	
	// Called when enabled
	void OnEnable () {
		UpdateVolume();
		InvokeRepeating("UpdateVolume", 0.43f, 0.43f);
	}
	
	// Called when disabled
	void OnDisable () {
		CancelInvoke("UpdateVolume");
	}
	
	void UpdateVolume () {
		if ( !GameMaster.i )
			return;
		
		if ( GameMaster.i.music ) {
			if ( !_audio.enabled ) _audio.enabled = true;
				
			// While paused, music during a game is paused so it can resume, but outside a game it
			// is stopped.
			if ( GameMaster.i.isPaused ) {
				if ( _audio.isPlaying ) {
					if ( GameMaster.i.gameInProgress ) 
						_audio.Pause();
					else 
						_audio.Stop();
				}
			} else {
				if ( !_audio.isPlaying ) {
					if ( GameMaster.i.gameInProgress ) {
						_audio.Play();
					}
				}
			}
		} else {
			if ( _audio.enabled ) _audio.enabled = false;
		}
		
		// Sound effects are muted through the global listener volume, which this source ignores
		// since Awake set ignoreListenerVolume.
		mute = !GameMaster.i.sfx;
		if ( mute ) AudioListener.volume = 0;
		else AudioListener.volume = masterVolume;
	}

	public void PlayMusic (int index) {
		_audio.clip = BGMusic[index];
		_audio.Play();
	}

	public void StopMusic () {
		_audio.Stop();
	}

	public void PauseMusic () {
		_audio.Pause();
	}

	public void ResumeMusic () {
		_audio.Play();
	}
}
