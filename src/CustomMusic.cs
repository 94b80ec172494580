using UnityEngine;


/// <summary>
/// The CustomMusic (Scriptable Object) class.
/// </summary>

public class CustomMusic : ScriptableObject
{
	#region Properties

	/// <summary>
	/// The title of the music.
	/// </summary>
	[SerializeField]
	private string _title;
	public string title { get { return _title; } }
	/// <summary>
	/// The music intro AudioClip.
	/// </summary>
	[SerializeField]
	private AudioClip _introAudio;
	/// <summary>
	/// Optional; when empty, the loop clip starts at once instead of after the intro's length.
	/// </summary>
	public AudioClip introAudio { get { return _introAudio; } }
	/// <summary>
	/// The music loop AudioClip.
	/// </summary>
	[SerializeField]
	private AudioClip _loopAudio;
	/// <summary>
	/// Optional; when empty, the music ends after the intro.
	/// </summary>
	public AudioClip loopAudio { get { return _loopAudio; } }

	#endregion
}
