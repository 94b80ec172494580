using UnityEngine;

/// <summary>
/// The game's canvas: creates the Interactables' prompts and switches the cinematic mode.
/// </summary>
public class MainCanvas : Singleton<MainCanvas>
{
    public Animator animator;

    [SerializeField] InteractablePanel interactablePanelPrefab;
    [SerializeField] GameObject panelsGroup;

    public void CreateInteractablePanel(Interactable interactable)
    {
        InteractablePanel panel = Instantiate(interactablePanelPrefab, panelsGroup.transform);
        panel.name = interactable.name + "Panel";
        panel.interactable = interactable;
        interactable.LinkPanel(panel);
        interactable.HidePanel();
    }

    /// <summary>
    /// The prompts are hidden while the cinematic mode is on.
    /// </summary>
    public void SetCinematicMode(bool cinematic)
    {
        animator.SetBool("cinematic", cinematic);
        panelsGroup.SetActive(!cinematic);
    }
}
