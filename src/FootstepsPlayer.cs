/*
 * Forwards footstep requests to the shared character controller unless playFootsteps has been
 * switched off.
 */
using UnityEngine;

public class FootstepsPlayer : MonoBehaviour
{
    [SerializeField] public bool playFootsteps = true;

    public void PlayFootstep()
    {
        if (!playFootsteps)
            return;
        Character.CharacterController.Instance.PlayFootsteps();
    }
}
