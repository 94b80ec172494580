/*
 * Checks what happens when a DyingCharacter's time runs out. A villager is destroyed and drops
 * what it held onto the ground. The player's death plays the outro, freezes movement and then
 * reloads the scene with the second intro.
 */
using UnityEngine;
using Xunit;

public class LifeTests
{
    /// <summary>
    /// Setting min and max to the same value makes the lifetime exact before InitDyingCharacter
    /// starts it.
    /// </summary>
    static void Live(DyingCharacter character, int seconds)
    {
        character.minRandomSecondsToLive = character.maxRandomSecondsToLive = seconds;
        character.InitDyingCharacter();
    }

    [Fact]
    public void VillagerStopsActingWhenItsLifeEndsAndPlantsWhatItHeld()
    {
        Game.Load();
        var npc = Object.FindObjectOfType<NPC>();
        var flower = Game.Get<Interactable>("Flower");
        flower.GetComponent<Pickable>().PickUpNPC(npc.transform);
        npc.holdingInteractable = flower;
        Live(npc.GetComponent<DyingCharacter>(), 1);
        Host.Run(0.9f);
        Assert.True(npc);
        // Death comes between 0.9 and 1.1 s and destroys the NPC.
        Host.Run(0.2f);
        Assert.False(npc);
        Assert.Null(flower.transform.parent);
        Assert.Equal(Game.Ground(flower.transform.position), flower.transform.position.y);
    }

    [Fact]
    public void PlayersDeathPlaysTheOutroThenReloadsTheScene()
    {
        var log = Game.Load();
        Live(Game.Player.GetComponent<DyingCharacter>(), 1);
        Host.Run(1.1f);
        Assert.True(GameParameters.playerDead);
        Assert.Equal(1, Game.Count(log, "MainCanvas: play Outro"));
        Input.SetAxis("Vertical", 1);
        var position = Game.Player.position;
        Host.Run(0.5f);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(position, Game.Player.position);
        // Intro02 has not played 10.9 s after the lifetime was set, but has by 11.1 s, when the
        // reload has also cleared playerDead.
        Host.Run(9.3f);
        Assert.Equal(0, Game.Count(log, "MainCanvas: play Intro02"));
        Host.Run(0.2f);
        Assert.True(CinematicManager.Instance.reload);
        Assert.NotNull(GameObject.Find("TAMERE"));
        Assert.False(GameParameters.playerDead);
        Assert.Equal(1, Game.Count(log, "MainCanvas: play Intro02"));
        Host.Run(1.1f);
        Assert.Equal(1, Game.Count(log, "IntroText02: \"A\""));
    }
}
