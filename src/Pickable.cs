using UnityEngine;

/// <summary>
/// Object that a villager can carry above itself and plant back on the ground.
/// </summary>
public class Pickable : MonoBehaviour
{
    [SerializeField] Vector3 holdOffset = new Vector3(0, 1.5f, 0);

    private Transform formerParent;

    public void PickUpNPC(Transform holder)
    {
        formerParent = transform.parent;
        transform.SetParent(holder);
        transform.localPosition = holdOffset;
    }

    public void PlantNPC(Transform holder)
    {
        transform.SetParent(formerParent);
        // Planted one unit in front of the holder.
        transform.position = holder.position + holder.forward;
        World.Instance.SetHeightedPosition(transform);
    }
}
