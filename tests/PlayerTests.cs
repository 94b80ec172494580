/*
 * Walks the player with the simulated axes and checks its speed, how it follows the ground, its
 * footsteps and the lamp's material switch, plus ChangeColor toggling a single material slot.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalkingPlaysFootstepsUnlessMutedOrLocked()
    {
        var log = Game.Load();
        Input.SetAxis("Vertical", 1);
        Host.Run(1);
        // One second with Vertical at 1 carries the player about 4 units along z, with y kept on
        // the terrain and four footsteps logged.
        Assert.Equal(4, Game.Player.position.z, 1);
        Assert.Equal(Game.Ground(Game.Player.position), Game.Player.position.y);
        Assert.Equal(4, Game.Count(log, "play Footstep"));
        // With playFootsteps off, the count stays at 4; after it is turned back on, LockAllInputs
        // keeps the player still and silent.
        Object.FindObjectOfType<FootstepsPlayer>().playFootsteps = false;
        Host.Run(1);
        Assert.Equal(4, Game.Count(log, "play Footstep"));
        Object.FindObjectOfType<FootstepsPlayer>().playFootsteps = true;
        Character.CharacterController.Instance.LockAllInputs(true);
        var position = Game.Player.position;
        Host.Run(1);
        Input.SetAxis("Vertical", 0);
        Assert.Equal(position, Game.Player.position);
        Assert.Equal(4, Game.Count(log, "play Footstep"));
    }

    [Fact]
    public void PressingAInsideTheLampsTriggerSwitchesItsMaterial()
    {
        Game.Load();
        var lamp = Game.Get<MeshRenderer>("Lamp");
        // Half a second forward and to the left brings the player into the lamp's trigger, where A
        // switches between LampOn and LampOff.
        Input.SetAxis("Horizontal", -1);
        Input.SetAxis("Vertical", 1);
        Host.Run(0.5f);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Input.Press("A");
        Host.Step();
        Assert.Equal("LampOn", lamp.material.name);
        Input.Press("A");
        Host.Step();
        Assert.Equal("LampOff", lamp.material.name);
    }

    [Fact]
    public void ChangeMaterialColorIndexTogglesOnlyTheMaterialAtItsIndex()
    {
        Game.Load();
        var lamp = Game.Get<MeshRenderer>("Lamp");
        var glass = new Material("Glass");
        lamp.materials = new[] { glass, lamp.material };
        // With Glass put in front, index 1 points at the lamp's own material, so only that slot
        // toggles.
        var color = Scene.Set(lamp.GetComponent<ChangeColor>(), "index", 1);
        color.ChangeMaterialColorIndex();
        Assert.Equal(new[] { "Glass", "LampOn" }, System.Array.ConvertAll(lamp.materials, m => m.name));
        color.ChangeMaterialColorIndex();
        Assert.Equal(new[] { "Glass", "LampOff" }, System.Array.ConvertAll(lamp.materials, m => m.name));
    }
}
