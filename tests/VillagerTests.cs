/*
 * Works the scene's NPC villager. Left alone, it walks the nav mesh to the Flower, carries it and
 * plants it on the ground. Befriended with A, it turns to the player, follows at 1 to 2.5 units,
 * and lets go on a later A; once let go, it acts on its own again.
 */
using UnityEngine;
using Xunit;

public class VillagerTests
{
    /// <summary>
    /// Destroying VillagerBud first keeps it from hatching another villager during the test.
    /// </summary>
    static NPC Villager()
    {
        Object.Destroy(GameObject.Find("VillagerBud"));
        return Object.FindObjectOfType<NPC>();
    }

    [Fact]
    public void VillagerWandersOnTheNavMeshAndCarriesTheFlowerToPlantIt()
    {
        Game.Load();
        var npc = Villager();
        var flower = Game.Get<Interactable>("Flower");
        // The player is parked far off, and the flower is placed 2 units beside the villager with
        // no stopping distance, so the villager walks up and takes it.
        Game.Player.position = new Vector3(7, 0, 7);
        flower.transform.position = npc.transform.position + new Vector3(2, 0, 0);
        flower.npcStoppingDistance = 0;
        var start = npc.transform.position;
        // Steps are capped at 3000, so a villager that never picks up the flower makes the asserts
        // fail instead of looping forever.
        for (int i = 0; i < 3000 && npc.holdingInteractable != flower; i++)
            Host.Step();
        Assert.Same(npc.transform, flower.transform.parent);
        Assert.NotEqual(start, npc.transform.position);
        Assert.Equal(Game.Ground(npc.transform.position), npc.transform.position.y, 0.05f);
        for (int i = 0; i < 3000 && npc.holdingInteractable; i++)
            Host.Step();
        Assert.Null(flower.transform.parent);
        Assert.Equal(Game.Ground(flower.transform.position), flower.transform.position.y);
    }

    [Fact]
    public void BefriendedVillagerFollowsThePlayerUntilAAgainAfterItsLock()
    {
        var log = Game.Load();
        var npc = Villager();
        var prompt = npc.GetComponentInChildren<Interactable>();
        Game.Player.position = npc.transform.position + new Vector3(1, 0, 1);
        Host.Run(1);
        Vector3 toPlayer = (Game.Player.position - npc.transform.position).normalized;
        Assert.True(Vector3.Distance(npc.transform.forward, toPlayer) < 0.2f);
        Input.Press("A");
        Host.Step();
        Assert.Equal(1, Game.Count(log, "Heart: play Befriend"));
        Assert.Equal(1, Game.Count(log, "play Befriend from"));
        Assert.Equal("Goodbye", prompt.aActionName);
        // A second A right after befriending leaves the label at Goodbye, so letting go is locked
        // for a while.
        Input.Press("A");
        Host.Step();
        Assert.Equal("Goodbye", prompt.aActionName);
        Game.Player.position = new Vector3(6, 0, 6);
        // Eight seconds after the player moves off, the villager has followed to between 1 and 2.5
        // units away.
        Host.Run(8);
        Assert.InRange(Vector3.Distance(npc.transform.position, Game.Player.position), 1, 2.5f);
        Input.Press("A");
        Host.Step();
        Assert.Equal("Befriend", prompt.aActionName);
        Game.Player.position = new Vector3(-6, 0, 6);
        // Once let go, it stops following: 3 s after the player moves elsewhere, it is more than 5
        // units away.
        Host.Run(3);
        Assert.True(Vector3.Distance(npc.transform.position, Game.Player.position) > 5);
    }

    [Fact]
    public void VillagerBefriendedMidWalkKeepsFollowingAndActsAgainOnceLetGo()
    {
        Game.Load();
        var npc = Villager();
        Game.Player.position = new Vector3(7, 0, 7);
        // Waits until the villager has no pendingAction before stepping beside it and pressing A.
        for (int i = 0; i < 3000 && npc.pendingAction; i++)
            Host.Step();
        Game.Player.position = npc.transform.position + new Vector3(1, 0, 1);
        Host.Step();
        Input.Press("A");
        Host.Step();
        Game.Player.position = new Vector3(6, 0, -6);
        Host.Run(8);
        Game.Player.position = new Vector3(-6, 0, -6);
        Host.Run(8);
        Assert.InRange(Vector3.Distance(npc.transform.position, Game.Player.position), 1, 2.5f);
        Input.Press("A");
        Host.Step();
        Game.Player.position = new Vector3(-6, 0, 6);
        var letGo = npc.transform.position;
        // Within 10 s of being let go, the villager moves on its own again.
        Host.Run(10);
        Assert.NotEqual(letGo, npc.transform.position);
    }
}
