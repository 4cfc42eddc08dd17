/*
 * Central audio access through a static instance set in Awake. It uses one source for music, one
 * for one-shot effects and one for a looping effect. The music and sound on/off states are kept in
 * PlayerPrefs, default on, and applied by muting sources, so play calls still run while muted.
 * Each play method returns quietly when its source is missing.
 */
using UnityEngine;


public class SoundController : MonoBehaviour 
{
	const string PREFS_IS_SOUND_ON = "IS_SOUND_ON";
	const string PREFS_IS_MUSIC_ON = "IS_MUSIC_ON";

	public AudioClip MainMenuBgMusic;
	public AudioClip ButtonSound;
	public AudioClip CardPlaySound;
	public AudioClip CardPickSound;
	public AudioClip CardReceiveSound;
	public AudioClip HeartsBrokenSound;
	public AudioClip SpadeBrokenSound;
	public AudioClip DealingCardsSound;
	
	public AudioSource musicAudioSource;
	public AudioSource soundAudioSource;
	public AudioSource soundAudioSourceLoop;
	
	private static SoundController sharedController;
	
	void Awake()
	{
		sharedController = this;
	}

	public void StopSound()
	{
		musicAudioSource.Stop ();
	}
	
	public static SoundController SharedController()
	{
		return sharedController;
	}
	
	public void PlayButtonSound()
	{
		PlayFX(ButtonSound);
	}
	
	public void PlayFX(AudioClip clip)
	{
		if(soundAudioSource == null){
			return;
		}
		soundAudioSource.PlayOneShot(clip, 1.0f);
		
	}

	public void PlayBackgroundMusic(AudioClip clip)
	{
		// Stopping before swapping the clip makes the new clip start from the beginning.
		if(!musicAudioSource)
			return;
		musicAudioSource.Stop();
		musicAudioSource.clip = clip;
		musicAudioSource.Play();
	}

	public void PlayFXLoop(AudioClip clip, float delay=0)
	{
		if(!soundAudioSourceLoop)
			return;
		// A request made while the loop source is playing is dropped with a log message; the
		// current clip is neither replaced nor restarted.
		if(soundAudioSourceLoop.isPlaying)
		{
			print("Audio Source looper is already playing.");
			return;
		}
		
		soundAudioSourceLoop.clip = clip;
		// A delay of zero or less plays the clip at once.
		if(delay<=0)
		{
			soundAudioSourceLoop.Play();
		}
		else {
			soundAudioSourceLoop.PlayDelayed(delay);
		}
	}

	public bool isSoundEnabled()
	{
		return PlayerPrefs.GetInt(PREFS_IS_SOUND_ON, 1)==1?true:false;
	}

	public bool isMusicEnabled()
	{
		return PlayerPrefs.GetInt(PREFS_IS_MUSIC_ON, 1)==1?true:false;
	}
	
	public void toggleMusic(bool isEnabled)
	{
		musicAudioSource.mute = !isEnabled;

		PlayerPrefs.SetInt(PREFS_IS_MUSIC_ON, isEnabled?1:0);
	}
	
	public void toggleSound(bool isEnabled)
	{
		// The sound setting mutes both effect sources together, the one-shot source and the loop
		// source.
		soundAudioSource.mute = !isEnabled;
		soundAudioSourceLoop.mute = !isEnabled;

		PlayerPrefs.SetInt(PREFS_IS_SOUND_ON, isEnabled?1:0);
	}
}
