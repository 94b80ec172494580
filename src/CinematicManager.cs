/*
 * Runs the intro and outro sequences around gameplay. On Start, a marker object that persists
 * across scene loads tells a first load from a reload. A reload shortens the dialog delay, picks
 * the second intro text and jumps the camera intro to its end. With playIntro off, play starts at
 * once. Otherwise the character is hidden and inputs are locked; PlayBudAnim then hatches the bud,
 * reveals the character, starts the dying characters and resets the camera. EndCinematicMode
 * finally undoes those locks and sets introFinished. StartOutro reloads the scene, which brings
 * Start back with reload true.
 */
using UnityEngine;
using System.Collections;
using Spectral;

public class CinematicManager : Singleton<CinematicManager>
{
    public GameObject introPanel;
    public AnimatedDialog animatedDialog;
    public AnimatedText introText01;
    public AnimatedText introText02;
    public Bud bud;
    public Character.CharacterController character;
    public Bud playerBud;
    public bool playIntro;
    public bool introFinished;
    public bool reload;

    public float dialogStartDelay = 8;

    void Start()
    {
        Character.CharacterController.Instance.transform.eulerAngles = new Vector3(0, 180, 0);
        // The marker is kept by DontDestroyOnLoad, so it is missing only on the first load of a
        // session; every later load, such as the one at the end of the outro, takes the reload
        // branch and clears playerDead.
        if (!GameObject.Find("TAMERE"))
        {
            GameObject go = new GameObject();
            go.name = "TAMERE";
            DontDestroyOnLoad(go);
            reload = false;
        }
        else
        {
            reload = true;
            GameParameters.playerDead = false;
        }

        if (!playIntro)
        {
            EndCinematicMode();
            InitDyingCharacters();
        }
        else
        {
            character.rend.enabled = false;
            introPanel.SetActive(true);
            animatedDialog.CloseDialog(false);
            MainCanvas.Instance.SetCinematicMode(true);
            Character.CharacterController.Instance.LockAllInputs(true);
            CameraController.Instance.freeCam = true;
            CameraController.Instance.LockAllInputs(true);
            // LateUpdate repeats the camera call every frame, after the camera animation has moved
            // it.
            World.Instance.SetHeightedPosition(playerBud.transform);
            World.Instance.SetHeightedPosition(CameraController.Instance.transform);
            World.Instance.SetLineRenderersVisibility(false);
            StartCoroutine(StartDialog());
            // A normalized start time of 1 puts the clip on its last frame, skipping the camera
            // intro on reload.
            CameraController.Instance.animator.Play("Intro", 0, reload ? 1 : 0);
            MainCanvas.Instance.animator.Play(reload ? "Intro02" : "Intro01", 0, 0);
        }
    }

    void LateUpdate()
    {
        World.Instance.SetHeightedPosition(CameraController.Instance.transform);
    }

    void InitDyingCharacters()
    {
        // Only characters already in the scene are found; those spawned later by Bud.SpawnPrefab
        // are started there.
        DyingCharacter[] characters = FindObjectsOfType<DyingCharacter>();
        foreach (var c in characters)
            c.InitDyingCharacter();
    }

    IEnumerator StartDialog()
    {
        yield return new WaitForSeconds(reload ? 1 : dialogStartDelay);
        animatedDialog.animatedText = reload ? introText02 : introText01;
        animatedDialog.OpenDialog();
    }

    public void PlayBudAnim()
    {
        if (introFinished)
            return;
        StartCoroutine(CoPlayBudAnim());
    }

    IEnumerator CoPlayBudAnim()
    {
        bud.PlayHatchAnim();
        yield return new WaitForSeconds(2.5f);
        character.rend.enabled = true;
        InitDyingCharacters();
        yield return new WaitForSeconds(2f);
        CameraController.Instance.animator.SetTrigger("reset");
        yield return new WaitForSeconds(2f);
        EndCinematicMode();
    }

    public void EndCinematicMode()
    {
        // The bud may already be gone, for example after its own DestroyBud, and Unity's null
        // check covers that.
        if (bud)
            Destroy(bud.gameObject);
        character.rend.enabled = true;
        // Starting the panel clip at normalized time 1 snaps it to its final frame instead of
        // playing it.
        introPanel.GetComponent<Animator>().Play("Intro01", 0, 1);
        animatedDialog.CloseDialog(false);
        MainCanvas.Instance.SetCinematicMode(false);
        Character.CharacterController.Instance.LockAllInputs(false);
        CameraController.Instance.LockAllInputs(false);
        CameraController.Instance.ResetCamera();
        CameraController.Instance.freeCam = false;
        World.Instance.SetLineRenderersVisibility(true);
        introFinished = true;
    }

    public void StartOutro()
    {
        StartCoroutine(CoStartOutro());
    }

    IEnumerator CoStartOutro()
    {
        MainCanvas.Instance.SetCinematicMode(true);
        CameraController.Instance.focusCam = Character.CharacterController.Instance.transform;
        MainCanvas.Instance.animator.Play("Outro", 0, 0);
        yield return new WaitForSeconds(10);
        // Reloading the current scene runs Start again, and the surviving marker then selects the
        // reload path.
        Application.LoadLevel(Application.loadedLevel);
    }
}
