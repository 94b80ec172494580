using System.Collections.Generic;
using UnityEngine;

namespace Character
{
    /// <summary>
    /// The player: walks by the Horizontal and Vertical axes relative to the camera, uses the
    /// Interactable whose trigger it is inside with A and X, and tells the Interactables around it
    /// when they enter or leave its detection radius.
    /// </summary>
    public class CharacterController : Singleton<CharacterController>
    {
        public Renderer rend;
        public float speed = 4;
        public float detectionRadius = 4;
        [SerializeField] Animator animator;
        [SerializeField] CustomSound footstepSound;

        private bool inputsLocked;
        private Interactable currentInteractable;
        private List<Interactable> detectedInteractables = new List<Interactable>();

        public void LockAllInputs(bool locked)
        {
            inputsLocked = locked;
        }

        public void PlayFootsteps()
        {
            AudioManager.Instance.PlaySound(footstepSound);
        }

        void Update()
        {
            bool moving = false;
            if (!inputsLocked && !GameParameters.playerDead)
            {
                Vector3 input = Vector3.ClampMagnitude(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")), 1);
                if (input != Vector3.zero)
                {
                    Vector3 direction = CameraController.Instance.transform.rotation * input;
                    transform.position += direction * speed * Time.deltaTime;
                    World.Instance.SetHeightedPosition(transform);
                    transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
                    moving = true;
                }

                if (currentInteractable && !currentInteractable.lockInputs)
                {
                    if (currentInteractable.useA && Input.GetButtonDown("A"))
                        currentInteractable.TriggerA();
                    else if (currentInteractable.useX && Input.GetButtonDown("X"))
                        currentInteractable.TriggerX();
                }
            }
            animator.SetBool("isMoving", moving);
        }

        void FixedUpdate()
        {
            List<Interactable> detected = new List<Interactable>();
            foreach (var col in Physics.OverlapSphere(transform.position, detectionRadius))
            {
                var interactable = col.GetComponent<Interactable>();
                if (interactable)
                {
                    interactable.OnDetectionRadiusEnter();
                    detected.Add(interactable);
                }
            }
            foreach (var interactable in detectedInteractables)
                if (interactable && !detected.Contains(interactable))
                    interactable.OnDetectionRadiusExit();
            detectedInteractables = detected;
        }

        void OnTriggerEnter(Collider col)
        {
            var interactable = col.GetComponent<Interactable>();
            if (interactable)
                currentInteractable = interactable;
        }

        void OnTriggerExit(Collider col)
        {
            if (col.GetComponent<Interactable>() == currentInteractable)
                currentInteractable = null;
        }
    }
}
