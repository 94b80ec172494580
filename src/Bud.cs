/*
 * Counts down a random whole number of seconds and then fires the animator's hatch trigger once.
 * The other public methods play or stop the bud particles, show a poof effect, play the opening
 * clip, spawn a dying character and destroy the bud, and none of them is called inside this class.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Behaviour of a bud which hatches after a random delay
/// and can spawn a dying character.
/// </summary>
public class Bud : MonoBehaviour
{
    public Animator animator;
    public ParticleSystem budFX;
    public string budPoofVFXName;
    public DyingCharacter character;
    public CustomSound openingSound;

    public int minSecondsBeforeHatch, maxSecondsBeforeHatch;

    private int secondsBeforeHatch;
    private bool isOpening;

    void Start()
    {
        // The integer overload of Random.Range excludes its maximum, so the +1 makes both bounds
        // possible: 3 and 5 give 3, 4 or 5; a result of 0 or below leaves hatching to outside
        // callers such as CinematicManager.
        secondsBeforeHatch = Random.Range(minSecondsBeforeHatch, maxSecondsBeforeHatch + 1);
        if (secondsBeforeHatch > 0)
            StartCoroutine(PlayHatchAnimDelayed());
    }

    IEnumerator PlayHatchAnimDelayed()
    {
        yield return new WaitForSeconds(secondsBeforeHatch);
        PlayHatchAnim();
    }

    public void PlayHatchAnim()
    {
        // Keeps a second call from retriggering the animation once the bud has started opening.
        if (isOpening)
            return;
        animator.SetTrigger("hatch");
        isOpening = true;
    }

    public void PlayBudFX()
    {
        budFX.Play();
    }

    public void StopBudFX()
    {
        budFX.Stop();
    }

    public void DestroyBud()
    {
        Destroy(gameObject);
    }

    public void PlayBudPoofVFX()
    {
        VFXManager.Instance.PlayVFX(budPoofVFXName, transform.position + new Vector3(0, 0.5f, 0));
    }

    public void SpawnPrefab()
    {
        if (!character)
            return;
        var spawnedCharacter = Instantiate(character, transform.position, Quaternion.identity, GameObject.Find("Ground_00").transform);
        // Setting both bounds to the same value gives every spawned character the same fixed
        // lifetime.
        spawnedCharacter.minRandomSecondsToLive = spawnedCharacter.maxRandomSecondsToLive = GameData.lifeTime;
        spawnedCharacter.InitDyingCharacter();
    }

    public void PlayOpeningSFX()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.clip = openingSound.audio;
        audioSource.loop = false;
        audioSource.mute = false;
        audioSource.Play();
    }
}
