using UnityEngine;


/// <summary>
/// The CustomSound (Scriptable Object) class.
/// </summary>

public class CustomSound : ScriptableObject
{
	#region Public properties

	/// <summary>
	/// The name of the sound.
	/// </summary>
	[SerializeField]
	private string _soundName;
	public string soundName { get { return _soundName; } }
	/// <summary>
	/// The AudioClip of the sound.
	/// </summary>
	[SerializeField]
	private AudioClip _audio;
	/// <summary>
	/// AudioManager.PlaySound refuses a sound with no clip.
	/// </summary>
	public AudioClip audio { get { return _audio; } }
	/// <summary>
	/// Is the sound looping?
	/// </summary>
	[SerializeField]
	private bool _loop;
	/// <summary>
	/// Honoured only when a positive loopTime is passed; otherwise the source never loops.
	/// </summary>
	public bool loop { get { return _loop; } }
	
	/// <summary>
	/// The minimum AudioClip volume can be.
	/// </summary>
	[SerializeField][Range(0, 1)] private float _minVolume = 1;
	/// <summary>
	/// Volume is picked with Random.Range between min and max on every play; equal values give a
	/// fixed volume.
	/// </summary>
	public float minVolume { get { return _minVolume; } }
	/// <summary>
	/// The maximum AudioClip volume can be.
	/// </summary>
	[SerializeField][Range(0, 1)] private float _maxVolume = 1;
	public float maxVolume { get { return _maxVolume; } }
	/// <summary>
	/// The minimum AudioClip pitch can be.
	/// </summary>
	[SerializeField][Range(-3, 3)] private float _minPitch = 1;
	/// <summary>
	/// A negative pitch plays the clip backwards; it is picked on every play, like volume.
	/// </summary>
	public float minPitch { get { return _minPitch; } }
	/// <summary>
	/// The maximum AudioClip pitch can be.
	/// </summary>
	[SerializeField][Range(-3, 3)] private float _maxPitch = 1;
	public float maxPitch { get { return _maxPitch; } }
	
	#endregion
}
