using UnityEngine;

/// <summary>
/// Camera rig that follows focusCam, else the player, and turns by the CameraX axis.
/// </summary>
public class CameraController : Singleton<CameraController>
{
    public bool freeCam;
    public Transform focusCam;
    public Animator animator;

    [SerializeField] float rotationSpeed = 90;

    private bool inputsLocked;
    private float yaw;

    public void LockAllInputs(bool locked)
    {
        inputsLocked = locked;
    }

    public void ResetCamera()
    {
        yaw = 0;
        transform.position = Character.CharacterController.Instance.transform.position;
        transform.rotation = Quaternion.identity;
    }

    void Update()
    {
        // A free camera is left to its animator.
        if (freeCam)
            return;
        if (!inputsLocked)
            yaw += Input.GetAxis("CameraX") * rotationSpeed * Time.deltaTime;
        transform.position = (focusCam ? focusCam : Character.CharacterController.Instance.transform).position;
        transform.rotation = Quaternion.Euler(0, yaw, 0);
    }
}
