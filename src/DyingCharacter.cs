using System.Collections;
using UnityEngine;

/// <summary>
/// Lives a random number of seconds; the player's death starts the outro, a villager's ends its NPC.
/// </summary>
public class DyingCharacter : MonoBehaviour
{
    public int minRandomSecondsToLive, maxRandomSecondsToLive;

    private Coroutine lifeCoroutine;

    public void InitDyingCharacter()
    {
        if (lifeCoroutine != null)
            StopCoroutine(lifeCoroutine);
        // Integer Random.Range excludes its max, hence the +1.
        lifeCoroutine = StartCoroutine(Live(Random.Range(minRandomSecondsToLive, maxRandomSecondsToLive + 1)));
    }

    IEnumerator Live(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (GetComponent<Character.CharacterController>())
        {
            GameParameters.playerDead = true;
            CinematicManager.Instance.StartOutro();
        }
        else
            GetComponent<NPC>().Die();
    }
}
