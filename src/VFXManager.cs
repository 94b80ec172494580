using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Game VFX Manager class, playing pooled VFX by name.
/// </summary>

public class VFXManager : Singleton<VFXManager>
{
	#region Properties

	/// <summary>
	/// The list of game VFX.
	/// </summary>
	[SerializeField]
	private VFXList vfxList;
	/// <summary>
	/// The pooled copies of each VFXSet, by VFX name.
	/// </summary>
	private Dictionary<string, List<VFX>> vfxPools = new Dictionary<string, List<VFX>>();
	/// <summary>
	/// The ID of the next copy to play in each pool, by VFX name.
	/// </summary>
	private Dictionary<string, int> nextVFXIDs = new Dictionary<string, int>();

	#endregion


	#region Init

	/// <summary>
	/// Create the VFX pools, as AudioManager creates its sounds pool.
	/// </summary>
	private void Awake()
	{
		foreach(VFXList.VFXSet vfxSet in vfxList.vfxSets)
		{
			List<VFX> pool = new List<VFX>();
			for(int i = 0; i < vfxSet.poolSize; i++)
				pool.Add(Instantiate(vfxSet.vfx, this.transform));
			vfxPools[vfxSet.vfx.vfxName] = pool;
			nextVFXIDs[vfxSet.vfx.vfxName] = 0;
		}
	}

	#endregion


	#region VFX Management

	/// <summary>
	/// Play the next copy of the selected VFX.
	/// </summary>
	/// <param name="vfxName">The name of the VFX to play.</param>
	/// <param name="position">The position to play it at.</param>
	public void PlayVFX(string vfxName, Vector3 position)
	{
		/// Check if the VFX exists.
		if(!vfxPools.ContainsKey(vfxName) || vfxPools[vfxName].Count == 0)
		{
			Debug.LogWarning("No VFX named " + vfxName + " has been found in " + vfxList + ". Operation canceled.");
			return;
		}

		/// Play the VFX and jump to the next copy, back to the first after the last.
		VFX vfx = vfxPools[vfxName][nextVFXIDs[vfxName]];
		nextVFXIDs[vfxName] = (nextVFXIDs[vfxName] + 1) % vfxPools[vfxName].Count;
		vfx.transform.position = position;
		vfx.vfxPS.Play();
	}

	#endregion
}
