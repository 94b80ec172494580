using UnityEngine;


/// <summary>
/// The SoundsList (Scriptable Object) class.
/// </summary>

public class SoundsList : ScriptableObject
{
	#region Public properties

	/// <summary>
	/// The array of CustomSounds.
	/// </summary>
	[SerializeField] private CustomSound[] _sounds;
	/// <summary>
	/// Array order defines the sound IDs used by AudioManager.PlaySound(int).
	/// </summary>
	public CustomSound[] sounds { get { return _sounds; } }

	#endregion
}
