/*
 * Drives an object that the player or an NPC can act on. Its trigger collider shows or hides a
 * linked on-screen panel when a collider tagged Player enters or leaves it. TriggerA and TriggerX
 * fire the matching inspector events and press the panel's button 0 or 1. The panel arrives
 * through LinkPanel and must be set before any trigger, show or hide call, since those use it
 * directly. LockInputs and HidePanelWithDelay run timed coroutines on this component.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public bool useA = true;
    public bool useX = false;
    public string aActionName = "Interact";
    public string xActionName = "Grab";

    public bool lockInputs = false;

    [SerializeField] UnityEvent onTriggeredA;
    [SerializeField] UnityEvent onTriggeredX;
    [SerializeField] UnityEvent onTriggerEnter;
    [SerializeField] UnityEvent onTriggerExit;

    [Space][SerializeField] UnityEvent onDetectionRadiusEnter;
    [SerializeField] UnityEvent onDetectionRadiusExit;

    [Space] public float npcStoppingDistance = 0;

    public Transform panelAnchor;

    /// <summary>
    /// Set on the first detection enter and cleared on exit, so repeated enter calls fire
    /// onDetectionRadiusEnter only once.
    /// </summary>
    private bool inRadius = false;

    [HideInInspector] public InteractablePanel panel;
    [HideInInspector] public bool canBePickedUp = false;

    public Vector3 boingBoingForce;
    public float boingDuration;
    private DG.Tweening.Tween currentBoingBoing;

    public CustomSound boingSound;

    private void Start()
    {
        MainCanvas.Instance.CreateInteractablePanel(this);
        // Any Pickable component on the same object makes this true; NPCs then pick the object up
        // instead of triggering it.
        canBePickedUp = GetComponent<Pickable>();
    }

    public void BoingBoing()
    {
        // Completing the previous punch first snaps the scale to its end value, so overlapping
        // calls never start a new punch from a scale caught mid-punch.
        if(currentBoingBoing != null)
            currentBoingBoing.Complete();
        currentBoingBoing = transform.DOPunchScale(boingBoingForce, boingDuration, 10, 0.2f);
        if (boingSound)
        {
            AudioManager.Instance.PlaySound(boingSound);
        }
    }

    public void TriggerA()
    {
        onTriggeredA?.Invoke();
        panel.PushButton(0);
    }

    public void TriggerX()
    {
        onTriggeredX?.Invoke();
        panel.PushButton(1);
    }

    public void OnDetectionRadiusEnter()
    {
        if (inRadius)
            return;
        inRadius = true;
        onDetectionRadiusEnter?.Invoke();
    }

    public void OnDetectionRadiusExit()
    {
        inRadius = false;
        onDetectionRadiusExit?.Invoke();
    }

    public void OnTriggerEnter(Collider col)
    {
        // lockInputs blocks only entries; exits still fire their event and hide the panel.
        if (lockInputs)
            return;

        if (IsEligible(col))
        {
            onTriggerEnter?.Invoke();
            ShowPanel();
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (IsEligible(col))
        {
            onTriggerExit?.Invoke();
            HidePanel();
        }
    }

    bool IsEligible(Collider col)
    {
        return col.CompareTag("Player");
    }

    public void LinkPanel(InteractablePanel panel)
    {
        this.panel = panel;
    }

    public void HidePanelWithDelay(float delay)
    {
        StartCoroutine(HideWithDelayCoroutine(delay));
    }

    System.Collections.IEnumerator HideWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        HidePanel();
    }

    public void ShowPanel()
    {
        panel.visible = true;
        panel.UpdateTexts();
    }

    public void HidePanel()
    {
        panel.visible = false;
        panel.UpdateTexts();
    }

    public void LockInputs(float duration)
    {
        StartCoroutine(LockInputsCoroutine(duration));
    }

    /// <summary>
    /// Overlapping calls each run their own timer, and the first to finish clears the flag.
    /// </summary>
    System.Collections.IEnumerator LockInputsCoroutine(float duration)
    {
        lockInputs = true;
        yield return new WaitForSeconds(duration);
        lockInputs = false;
    }
}
