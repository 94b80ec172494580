/*
 * Checks hatching buds and the VFXManager pool. A bud with a delay fires its hatch trigger, its
 * particles, its opening sound and a poof, then removes itself and leaves an NPC villager under
 * Ground_00. The player bud never hatches on its own.
 */
using UnityEngine;
using Xunit;

public class BudTests
{
    [Fact]
    public void BudHatchesAfterItsDelayWithItsEffectsAndSpawnsItsVillager()
    {
        var log = Game.Load();
        var bud = Game.Get<Bud>("VillagerBud");
        var position = bud.transform.position;
        // The hatch comes between 2.9 and 4.2 s after loading.
        Host.Run(2.9f);
        Assert.Equal(0, Game.Count(log, "VillagerBud: trigger hatch"));
        Host.Run(1.3f);
        Assert.Equal(1, Game.Count(log, "VillagerBud: trigger hatch"));
        Assert.Equal(1, Game.Count(log, "VillagerBud/BudFX: particles play"));
        Assert.Equal(1, Game.Count(log, "VillagerBud: play BudOpening"));
        Assert.Equal(1, Game.Count(log, "BudPoof(Clone): particles play at " + (position + new Vector3(0, 0.5f, 0))));
        // A destroyed Unity object converts to false, so this proves the bud was removed.
        Assert.False(bud);
        var villager = GameObject.Find("Ground_00").GetComponentInChildren<DyingCharacter>();
        Assert.NotNull(villager.GetComponent<NPC>());
        Assert.Equal(GameData.lifeTime, villager.minRandomSecondsToLive);
        Assert.Equal(GameData.lifeTime, villager.maxRandomSecondsToLive);
    }

    [Fact]
    public void BudWithoutSecondsNeverHatchesAndPoofsCycleThroughTheirPool()
    {
        var log = Game.Load(true);
        Host.Run(7);
        Assert.True(Game.Get<Bud>("PlayerBud"));
        Assert.Equal(0, Game.Count(log, "PlayerBud: trigger"));
        // The hatch already used copy 0, so plays i = 0 to 3 go to copies 1, 2, 0 and 1, leaving
        // copy 0 at x = 2 and copy 1 at x = 3.
        for (int i = 0; i < 4; i++)
            VFXManager.Instance.PlayVFX("BudPoof", new Vector3(i, 0, 0));
        var copies = GameObject.Find("VFXManager").GetComponentsInChildren<VFX>();
        Assert.Equal(3, copies.Length);
        // The villager bud's poof took the first copy.
        Assert.Equal(new Vector3(2, 0, 0), copies[0].transform.position);
        Assert.Equal(new Vector3(3, 0, 0), copies[1].transform.position);
        VFXManager.Instance.PlayVFX("Smoke", Vector3.zero);
        Assert.Equal(1, Game.Count(log, "Warning: No VFX named Smoke"));
        // One poof from the hatch plus the four here makes five.
        Assert.Equal(5, Game.Count(log, "BudPoof(Clone): particles play"));
    }
}
