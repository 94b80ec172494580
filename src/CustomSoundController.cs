using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spectral;


/// <summary>
/// The CustomSoundController class.
/// </summary>

[RequireComponent(typeof(AudioSource))]
public class CustomSoundController : MonoBehaviour
{
	#region Properties

	/// <summary>
	/// The AudioSource component.
	/// </summary>
	private AudioSource _audioSource;
	/// <summary>
	/// A lazy lookup; RequireComponent ensures the AudioSource exists.
	/// </summary>
	private AudioSource audioSource
	{
		get
		{
			if(!_audioSource)
				_audioSource = GetComponent<AudioSource>();
			return _audioSource;
		}
	}
	/// <summary>
	/// The CustomSound associated with this instance.
	/// </summary>
	private CustomSound customSound;
	/// <summary>
	/// The startVolume of the CustomSound.
	/// </summary>
	private float _startVolume;
	public float startVolume { get { return _startVolume; } }
	/// <summary>
	/// The auto stop coroutine.
	/// </summary>
	private Coroutine autoStopCoroutine;

	#endregion


	#region Init

	/// <summary>
	/// AudioManager.Instance must be set when this is enabled; pool objects are created by the
	/// manager, and AddComponent runs OnEnable immediately.
	/// </summary>
	void OnEnable()
	{
		SetAudioMixerGroup();
	}

	void SetAudioMixerGroup()
	{
		audioSource.outputAudioMixerGroup = AudioManager.Instance.audioMixerSounds;
	}

	#endregion


	#region Sound Management

	/// <summary>
	/// Play the selected sound.
	/// </summary>
	/// <param name="sound">The sound to play.</param>
	/// <param name="loopTime">The duration of the sound if looping.</param>
	public void PlaySound(CustomSound sound, float loopTime = 0)
	{
		/// Set sound on the SoundController for easy reuse.
		customSound = sound;
		// startVolume is the sound's own picked volume; the source plays it times soundsVolume, so
		// min 0.5, max 1 and soundsVolume 0.8 give 0.4 to 0.8.
		_startVolume = Random.Range(sound.minVolume, sound.maxVolume);
		audioSource.volume = _startVolume * AudioManager.Instance.soundsVolume;
		audioSource.pitch = Random.Range(sound.minPitch, sound.maxPitch);
		audioSource.clip = sound.audio;
		audioSource.Play();
		// Without a positive loopTime the source never loops, so a looping sound always has an
		// auto-stop timer.
		audioSource.loop = loopTime > 0 ? sound.loop : false;

		/// Stop last auto stop coroutine.
		if(autoStopCoroutine != null)
			StopCoroutine(autoStopCoroutine);
		if(loopTime > 0)
		{
			/// Set the new auto stop coroutine.
			autoStopCoroutine = StartCoroutine(AutoStopSoundLoop(loopTime));
		}
	}

	/// <summary>
	/// Auto stop the sound if it's looping for a duration.
	/// </summary>
	/// <param name="loopTime">The duration of the sound if looping.</param>
	private IEnumerator AutoStopSoundLoop(float loopTime)
	{
		// Realtime wait, so the sound stops after loopTime seconds even while Time.timeScale is 0.
		yield return new WaitForSecondsRealtime(loopTime);
		audioSource.Stop();
	}

	/// <summary>
	/// Set the AudioSource volume.
	/// </summary>
	public void SetAudioVolume(float volume)
	{
		audioSource.volume = volume;
	}

	#endregion
}
