using UnityEngine;


/// <summary>
/// The VFX class.
/// </summary>

[RequireComponent(typeof(ParticleSystem))]
public class VFX : MonoBehaviour
{
	#region Properties

	/// <summary>
	/// The name of the VFX.
	/// </summary>
	[SerializeField]
	private string _vfxName;
	public string vfxName { get { return _vfxName; } }
	/// <summary>
	/// The ParticleSystem component.
	/// </summary>
	private ParticleSystem _vfxPS;
	/// <summary>
	/// A lazy lookup; RequireComponent ensures the ParticleSystem exists.
	/// </summary>
	public ParticleSystem vfxPS
	{
		get
		{
			if(!_vfxPS)
				_vfxPS = GetComponent<ParticleSystem>();
			return _vfxPS;
		}
	}

	#endregion
}
