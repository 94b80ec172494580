using UnityEngine;


/// <summary>
/// The VFXList (ScriptableObject) class.
/// </summary>

public class VFXList : ScriptableObject
{
	#region Properties

	/// <summary>
	/// The collection of VFXSets.
	/// </summary>
	[SerializeField]
	private VFXSet[] _vfxSets;
	public VFXSet[] vfxSets { get { return _vfxSets; } }

	#endregion


	#region VFXSets

	/// <summary>
	/// The VFXSet (Serializable) class.
	/// </summary>
	[System.Serializable]
	public class VFXSet
	{
		[SerializeField]
		private VFX _vfx;
		public VFX vfx { get { return _vfx; } }
		[SerializeField]
		private int _poolSize = 8;
		/// <summary>
		/// Negative sizes are clamped to 0 only through this setter; Inspector values go straight
		/// into the field.
		/// </summary>
		public int poolSize { get { return _poolSize; } set { if (value < 0) value = 0; _poolSize = value; } }
	}

	#endregion
}
