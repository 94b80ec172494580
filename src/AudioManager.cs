using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spectral;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;


/// <summary>
/// Game Audio Manager class, containing music and sounds managers.
/// </summary>

public class AudioManager : Singleton<AudioManager>
{
	#region Properties

	[Header("COMPONENTS")]
	[Space(10.0f)]
	/// <summary>
	/// The AudioMixerGroup for musics.
	/// </summary>
	[SerializeField]
	private AudioMixerGroup _audioMixerMusic;
	public AudioMixerGroup audioMixerMusic { get { return _audioMixerMusic; } }
	/// <summary>
	/// The AudioMixerGroup for sounds.
	/// </summary>
	[SerializeField]
	private AudioMixerGroup _audioMixerSounds;
	public AudioMixerGroup audioMixerSounds { get { return _audioMixerSounds; } }

	[Header("MUSIC MANAGEMENT")]
	[Space(10.0f)]
	/// <summary>
	/// The music introduction AudioSource.
	/// </summary>
	[SerializeField] private AudioSource introAudioSource;
	/// <summary>
	/// The music loop AudioSource.
	/// </summary>
	[SerializeField] private AudioSource loopAudioSource;

	[Space]
	/// <summary>
	/// The ID of the music to play at game start.
	/// </summary>
	[SerializeField] private int startMusicID = -1;
	/// <summary>
	/// The actual music volume at which the music is currently playing.
	/// </summary>
	[Space]
	[SerializeField][Range(0, 1)] private float _currentMusicVolume = 1;
	public float currentMusicVolume { get { return _currentMusicVolume; } }
	/// <summary>
	/// The target music volume at which the music will stop fading.
	/// </summary>
	[SerializeField][Range(0, 1)] private float _targetMusicVolume = 1;
	public float targetMusicVolume { get { return _targetMusicVolume; } }
	/// <summary>
	/// The delay during which the AudioSource volume decreases or increases.
	/// </summary>
	[Space]
	[SerializeField][Range(0, 1)] private float musicFadeDelay = 0.25f;
	/// <summary>
	/// The list of game musics.
	/// </summary>
	[Space]
	[SerializeField]
	private MusicsList musicsList;
	/// <summary>
	/// The current music state.
	/// </summary>
	[Space]
	[SerializeField]
	private MusicState _musicState;
	public MusicState musicState { get { return _musicState; } }
	/// <summary>
	/// The music state enum.
	/// </summary>
	public enum MusicState { Playing, Fade, Paused, Stopped }
	/// <summary>
	/// The CustomMusic held by this instance of the AudioManager.
	/// </summary>
	private CustomMusic currentMusic;
	/// <summary>
	/// The ID of the current music in the musics list.
	/// </summary>
	private int currentMusicID = -1;
	/// <summary>
	/// The fade music coroutine.
	/// </summary>
	private Coroutine fadeMusicCoroutine;

	[Header("SOUNDS MANAGEMENT")]
	[Space(10.0f)]
	/// <summary>
	/// The list of game sounds.
	/// </summary>
	[SerializeField] private SoundsList soundsList;
	/// <summary>
	/// The number of instantiated CustomSounds in the list.
	/// </summary>
	[Space]
	[SerializeField]
	private int _soundsPoolLength = 8;
	/// <summary>
	/// Negative values are clamped to 0 only through this setter; Inspector values go straight into
	/// the field.
	/// </summary>
	private int soundsPoolLength { get { return _soundsPoolLength; } set { if (value < 0) value = 0; _soundsPoolLength = value; } }
	/// <summary>
	/// The CustomSoundController list.
	/// </summary>
	private List<CustomSoundController> customSoundsList = new List<CustomSoundController>();
	/// <summary>
	/// The global sounds volume.
	/// </summary>
	[Space]
	[SerializeField]
	[Range(0, 1)]
	private float _soundsVolume = 1;
	public float soundsVolume { get { return _soundsVolume; } }
	/// <summary>
	/// The ID of the next available sound slot.
	/// </summary>
	private int latestSoundID;

	#endregion


	#region Init

	/// <summary>
	/// A second AudioManager destroys its own GameObject and returns, so the first instance stays
	/// the one held in _instance.
	/// </summary>
	private void Awake()
	{
		if (_instance)
		{
			Destroy(this.gameObject);
			return;
		}
		else
			_instance = this;
	}
	
	void Start ()
	{
		CheckAudioSources();
		if(this.enabled)
			Init();
	}

	private void Init()
	{
		/// Detach Manager object, keep it between scenes and set its name.
		this.transform.SetParent(null);
		DontDestroyOnLoad(this.gameObject);
		this.name = "AudioManager";
		/// Set audio sources init settings.
		introAudioSource.loop = false;
		// The intro plays once and the loop repeats; the loop's start is scheduled after the
		// intro's length when a music is played.
		loopAudioSource.loop = true;
		_musicState = MusicState.Stopped;
		introAudioSource.outputAudioMixerGroup = loopAudioSource.outputAudioMixerGroup = audioMixerMusic;
		// The first music starts straight at the target volume, with no fade-in.
		introAudioSource.volume = loopAudioSource.volume = _currentMusicVolume = targetMusicVolume;
		SetCurrentMusicVolume(targetMusicVolume);
		/// Create sounds pool.
		CreateSoundsPool();
		ApplySoundsVolume();
		/// Play the music at start if requested.
		if(startMusicID > -1)
			PlaySelectedMusic(startMusicID);
		else
			_musicState = MusicState.Stopped;
	}

	private void CheckAudioSources()
	{
		if(!introAudioSource || !loopAudioSource)
		{
			Debug.LogError("Missing AudioSource(s) on AudioController. Disabling behaviour.");
			this.enabled = false;
		}
	}

	#endregion


	#region Music Management

	/// <summary>
	/// Play the selected music.
	/// </summary>
	/// <param name="musicID">The ID of the music to play.</param>
	public void PlaySelectedMusic(int musicID)
	{
		/// Check if desired music is already playing.
		if(currentMusicID == musicID && musicState != MusicState.Stopped)
		{
			Debug.LogWarning("Selected music is the same as the current one. Operation canceled.");
			return;
		}
		
		/// Check ID.
		if(musicID < 0 || musicID > musicsList.musics.Length-1)
		{
			Debug.LogWarning("Trying to play out of range music from " + musicsList + ". Operation canceled.");
			return;
		}
		
		/// Set and play the music.
		currentMusicID = musicID;
		// currentMusicID is set before the coroutine runs, so a repeated call in the same frame is
		// rejected.
		StartCoroutine(CoPlaySelectedMusic(musicsList.musics[currentMusicID]));
	}

	/// <summary>
	/// Play the selected music.
	/// </summary>
	/// <param name="musicTitle">The title of the music to play.</param>
	public void PlaySelectedMusic(string musicTitle)
	{
		// The first matching title wins; the comparison is exact and case-sensitive.
		for(int c = 0; c < musicsList.musics.Length; c++)
		{
			if(musicsList.musics[c].title == musicTitle)
			{
				/// Check if desired music is already playing.
				if(currentMusicID == c && musicState != MusicState.Stopped)
				{
					Debug.LogWarning("Selected music is the same as the current one. Operation canceled.");
					return;
				}
				/// Set and play the music.
				currentMusicID = c;
				StartCoroutine(CoPlaySelectedMusic(musicsList.musics[currentMusicID]));
				return;
			}
		}
		Debug.LogWarning("No music named " + musicTitle + " has been found in " + musicsList + ". Operation canceled.");
	}

	/// <summary>
	/// Play the selected music.
	/// </summary>
	/// <param name="music">The music to play.</param>
	public void PlaySelectedMusic(CustomMusic music)
	{
		// This skips the same-music check; the music may be out of the list, so currentMusicID is
		// cleared.
		currentMusicID = -1;
		StartCoroutine(CoPlaySelectedMusic(music));
	}

	/// <summary>
	/// The handle is not stored in fadeMusicCoroutine, so Pause, Play and Stop calls do not cancel
	/// this coroutine.
	/// </summary>
	private IEnumerator CoPlaySelectedMusic(CustomMusic _music)
	{
		/// If a music is playing or paused, stop it.
		if(musicState != MusicState.Stopped)
			yield return CoStopMusic();
		
		/// Set the new music to the manager and play it.
		currentMusic = _music;
		_musicState = MusicState.Playing;
		
		/// Play the intro.
		if(_music.introAudio)
		{
			introAudioSource.clip = _music.introAudio;
			introAudioSource.Play();
		}
		else
			introAudioSource.clip = null;
		
		/// Play the loop.
		if(_music.loopAudio)
		{
			loopAudioSource.clip = _music.loopAudio;
			if(_music.introAudio)
			{
				// The loop is scheduled to begin as the intro ends; a 12.5 s intro delays the loop
				// by 12.5 s.
				loopAudioSource.PlayDelayed(_music.introAudio.length);
			}
			else
				loopAudioSource.Play();
		}
		else
		{
			loopAudioSource.clip = null;
			Debug.LogWarning("No loop AudioClip on " + _music + ". Music will stop after intro has been played.");
		}
	}
	
	/// <summary>
	/// Play the selected music from the lastest stopping point.
	/// </summary>
	public void PlayMusic()
	{
		if(!currentMusic)
		{
			Debug.LogWarning("No music to play. Be sure to set a music before trying to play it.");
			return;
		}

		/// Check and stop music fading if necessary.
		CheckAndStopMusicFadeCoroutine();
		// The handle is kept so the next Play, Pause or Stop can cancel this fade; a cancelled
		// fade leaves the volume mid-way, and the next fade starts from there.
		fadeMusicCoroutine = StartCoroutine(CoPlayMusic());
	}
	
	private IEnumerator CoPlayMusic()
	{
		/// Play or play if the music has been stopped.
		if(musicState == MusicState.Stopped)
		{
			_musicState = MusicState.Playing;
			SetCurrentMusicVolume(targetMusicVolume);
			
			if(introAudioSource.clip)
			{
				introAudioSource.Play();
				loopAudioSource.PlayDelayed(introAudioSource.clip.length);
			}
			else
				loopAudioSource.Play();
			yield break;
		}
		else if(musicState == MusicState.Playing)
		{
			Debug.LogWarning("Music already playing.");
			yield break;
		}
		/// Play if the music has been paused.
		else if(musicState == MusicState.Paused)
		{
			/// Set the volume to zero.
			SetCurrentMusicVolume(0);
			/// Check at which time to continue intro playback.
			if(introAudioSource.time > 0)
			{
				introAudioSource.Play();
				loopAudioSource.Stop();
				loopAudioSource.PlayDelayed(introAudioSource.clip.length - introAudioSource.time);
			}
			else
				loopAudioSource.Play();
		}
			
		/// Start fade.
		_musicState = MusicState.Fade;
		float timer = 0;
		float startVolume = currentMusicVolume;
		// Time.deltaTime is scaled time, so the fade length follows Time.timeScale. Mathf.Lerp
		// clamps progress at 1, so the last step lands exactly on the target.
		while(timer < musicFadeDelay)
		{
			timer += Time.deltaTime;
			float progress = timer/musicFadeDelay;
			SetCurrentMusicVolume(Mathf.Lerp(startVolume, targetMusicVolume, progress));
			yield return new WaitForEndOfFrame();
		}
		_musicState = MusicState.Playing;
	}
	
	/// <summary>
	/// Pause the selected music.
	/// </summary>
	public void PauseMusic()
	{
		if(!currentMusic)
		{
			Debug.LogWarning("No music to pause. Be sure to set and play a music before trying to pause it.");
			return;
		}
		
		/// Check and stop music fading if necessary.
		CheckAndStopMusicFadeCoroutine();
		fadeMusicCoroutine = StartCoroutine(CoPauseMusic());
	}
	
	private IEnumerator CoPauseMusic()
	{
		/// Check if music is stopping.
		if(musicState == MusicState.Stopped)
		{
			Debug.LogWarning("Music already stopped.");
			yield break;
		}
		/// Check if music is already paused.
		else if(musicState == MusicState.Paused)
		{
			Debug.LogWarning("Music already paused.");
			yield break;
		}
		
		/// Start fade.
		_musicState = MusicState.Fade;
		float timer = 0;
		float startVolume = currentMusicVolume;
		while(timer < musicFadeDelay)
		{
			timer += Time.deltaTime;
			float progress = timer/musicFadeDelay;
			SetCurrentMusicVolume(Mathf.Lerp(startVolume, 0, progress));
			yield return new WaitForEndOfFrame();
		}
		
		/// Stop the music.
		introAudioSource.Pause();
		loopAudioSource.Pause();
		_musicState = MusicState.Paused;
	}

	/// <summary>
	/// Stop the selected music.
	/// </summary>
	public void StopMusic()
	{
		if(!currentMusic)
		{
			Debug.LogWarning("No music to stop. Be sure to set and play a music before trying to stop it.");
			return;
		}
		
		/// Check and stop music fading if necessary.
		CheckAndStopMusicFadeCoroutine();
		fadeMusicCoroutine = StartCoroutine(CoStopMusic());
	}
	
	private IEnumerator CoStopMusic()
	{
		/// Check if music has been already stopped.
		if(musicState == MusicState.Stopped)
		{
			Debug.LogWarning("Music already stopped.");
			yield break;
		}
		/// Check if music has been paused.
		else if(musicState == MusicState.Paused)
		{
			/// Stop the music.
			introAudioSource.Stop();
			loopAudioSource.Stop();
			SetCurrentMusicVolume(targetMusicVolume);
			_musicState = MusicState.Stopped;
		}
		else
		{
			/// Start fade.
			_musicState = MusicState.Fade;
			float timer = 0;
			float startVolume = currentMusicVolume;
			while(timer < musicFadeDelay)
			{
				timer += Time.deltaTime;
				float progress = timer/musicFadeDelay;
				SetCurrentMusicVolume(Mathf.Lerp(startVolume, 0, progress));
				yield return new WaitForEndOfFrame();
			}
			
			/// Stop the music.
			introAudioSource.Stop();
			loopAudioSource.Stop();
			// The volume is restored after stopping, so the next play starts at the target volume.
			SetCurrentMusicVolume(targetMusicVolume);
			_musicState = MusicState.Stopped;
		}
	}

	/// <summary>
	/// Set the current music volume.
	/// </summary>
	public void SetCurrentMusicVolume(float volume)
	{
		// The value is not clamped; both music sources always share it.
		_currentMusicVolume = volume;
		introAudioSource.volume = loopAudioSource.volume = currentMusicVolume;
	}

	/// <summary>
	/// Set the volume of the selected music.
	/// </summary>
	public void SetTargetMusicVolume(float volume)
	{
		_targetMusicVolume = volume;
		// Raising the target lifts the current volume at once, while lowering it leaves it alone:
		// current 0.6 with target 0.4 stays 0.6 until the next fade.
		if(targetMusicVolume > currentMusicVolume)
			SetCurrentMusicVolume(targetMusicVolume);
	}

	/// <summary>
	/// Check and stop the music fade coroutine if needed.
	/// </summary>
	private void CheckAndStopMusicFadeCoroutine()
	{
		if(fadeMusicCoroutine != null)
			StopCoroutine(fadeMusicCoroutine);
	}

	#endregion


	#region Sounds Management

	/// <summary>
	/// Create the CustomSounds pool.
	/// </summary>
	private void CreateSoundsPool()
	{
		// The pool is rebuilt from scratch. Each object is a child of the manager, so it survives
		// scene loads with it, and RequireComponent on CustomSoundController adds its AudioSource.
		customSoundsList = new List<CustomSoundController>();
		for(int i=0; i < soundsPoolLength; i++)
		{
			GameObject soundObject = new GameObject();
			soundObject.transform.SetParent(this.transform);
			// A pool of 8 gives the names CustomSound_00 to CustomSound_07.
			soundObject.name = "CustomSound_" + i.ToString("00");
			CustomSoundController customSound = soundObject.AddComponent<CustomSoundController>();
			customSoundsList.Add(customSound);
		}
	}

	/// <summary>
	/// Play a game sound from index.
	/// </summary>
	/// <param name="soundID">The index of the sound to play.</param>
	/// <param name="loopTime">The duration of the sound if looping.</param>
	public void PlaySound(int soundID, float loopTime = 0)
	{
		/// Check ID.
		if(soundID < 0 || soundID > soundsList.sounds.Length-1)
		{
			Debug.LogWarning("Trying to play out of range sound from " + soundsList + ". Operation canceled.");
			return;
		}
		
		/// Play the sound.
		PlaySound(soundsList.sounds[soundID], loopTime);
	}

	/// <summary>
	/// Play a game sound from a string.
	/// </summary>
	/// <param name="soundName">The name of the sound to play.</param>
	/// <param name="loopTime">The duration of the sound if looping.</param>
	public void PlaySound(string soundName, float loopTime = 0)
	{
		for(int c = 0; c < soundsList.sounds.Length; c++)
		{
			if(soundsList.sounds[c].soundName == soundName)
			{
				/// Play the sound.
				PlaySound(soundsList.sounds[c], loopTime);
				return;
			}
		}
		Debug.LogWarning("No sound named " + soundName + " has been found in " + soundsList + ". Operation canceled.");
	}

	/// <summary>
	/// Play a game sound from a CustomSound.
	/// </summary>
	/// <param name="sound">The sound to play.</param>
	/// <param name="loopTime">The duration of the sound if looping.</param>
	public void PlaySound(CustomSound sound, float loopTime = 0)
	{
		/// Check if a sound as been assigned to the AudioClip field.
		if(!sound.audio)
		{
			Debug.LogWarning("Missing sound clip on " + sound + ". No sound to play.");
			return;
		}
		
		/// Play the sound.
		customSoundsList[latestSoundID].PlaySound(sound, loopTime);
		JumpToNextSoundID();
	}

	/// <summary>
	/// Jump to the next available slot ID and reset if needed.
	/// </summary>
	private void JumpToNextSoundID()
	{
		latestSoundID++;
		// Wraps after the last slot, so a pool of 8 cycles through 0 to 7.
		if(latestSoundID > soundsPoolLength-1)
			latestSoundID = 0;
	}

	/// <summary>
	/// Set sounds volume on all CustomSounds.
	/// </summary>
	public void SetSoundsVolume(float volume)
	{
		_soundsVolume = volume;
		ApplySoundsVolume();
	}

	/// <summary>
	/// Apply the current sounds volume.
	/// </summary>
	public void ApplySoundsVolume()
	{
		// Each source's volume becomes its startVolume times soundsVolume; startVolume 0.8 with
		// soundsVolume 0.5 gives 0.4.
		for(int c = 0; c < customSoundsList.Count; c++)
			customSoundsList[c].SetAudioVolume(customSoundsList[c].startVolume * soundsVolume);
	}

	#endregion
}
