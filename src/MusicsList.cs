using UnityEngine;


/// <summary>
/// The MusicsList (ScriptableObject) class.
/// </summary>

public class MusicsList : ScriptableObject
{
	#region Properties

	/// <summary>
	/// The array of CustomMusics.
	/// </summary>
	[SerializeField] private CustomMusic[] _musics;
	/// <summary>
	/// Array order defines the music IDs used by PlaySelectedMusic(int) and startMusicID.
	/// </summary>
	public CustomMusic[] musics { get { return _musics; } }

	#endregion
}
