using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prompt of an Interactable: the action names of its A and X buttons, kept at its panelAnchor.
/// </summary>
public class InteractablePanel : MonoBehaviour
{
    public bool visible;
    [HideInInspector] public Interactable interactable;

    [SerializeField] Text aText, xText;
    [SerializeField] Animator animator;

    public void UpdateTexts()
    {
        aText.text = interactable.useA ? interactable.aActionName : "";
        xText.text = interactable.useX ? interactable.xActionName : "";
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 0 pushes A, 1 pushes X.
    /// </summary>
    public void PushButton(int button)
    {
        animator.SetTrigger(button == 0 ? "pushA" : "pushX");
    }

    void LateUpdate()
    {
        if (interactable.panelAnchor)
            transform.position = interactable.panelAnchor.position;
    }
}
