/*
 * Follows the intro from a load with the intro on. The player starts hidden, with a free camera,
 * and does not move. A dialog opens at about 8 s, and two presses of A finish its text and then
 * close it, which hatches the player bud. Control returns when introFinished turns true.
 */
using UnityEngine;
using Xunit;

public class CinematicTests
{
    [Fact]
    public void IntroDialogHatchesThePlayerThenGivesControlBack()
    {
        var log = Game.Load(true);
        var cinematic = CinematicManager.Instance;
        var player = Character.CharacterController.Instance;
        Assert.False(player.rend.enabled);
        Assert.True(CameraController.Instance.freeCam);
        Input.SetAxis("Vertical", 1);
        // Vertical stays held from here on, yet the player remains at the origin until the intro
        // finishes.
        Host.Run(7.9f);
        Assert.Equal(Vector3.zero, Game.Player.position);
        Assert.Equal(0, Game.Count(log, "Dialog: open = True"));
        Host.Run(0.2f);
        Assert.Equal(1, Game.Count(log, "Dialog: open = True"));
        Assert.Same(cinematic.introText01, cinematic.animatedDialog.animatedText);
        // The first A logs the whole first text; only the second A closes the dialog and triggers
        // the hatch.
        Input.Press("A");
        Host.Step();
        Assert.Equal(1, Game.Count(log, "IntroText01: \"A bud opens in the meadow.\""));
        Assert.Equal(0, Game.Count(log, "PlayerBud: trigger hatch"));
        Input.Press("A");
        Host.Step();
        Assert.Equal(1, Game.Count(log, "Dialog: open = False"));
        Assert.Equal(1, Game.Count(log, "PlayerBud: trigger hatch"));
        // After the hatch the renderer turns on between 2.4 and 2.6 s, and introFinished turns
        // true between 6.2 and 6.4 s.
        Host.Run(2.4f);
        Assert.False(player.rend.enabled);
        Host.Run(0.2f);
        Assert.True(player.rend.enabled);
        Host.Run(3.8f);
        Assert.False(cinematic.introFinished);
        Assert.Equal(Vector3.zero, Game.Player.position);
        Host.Run(0.2f);
        Assert.True(cinematic.introFinished);
        Assert.False(CameraController.Instance.freeCam);
        Assert.True(Game.Get<LineRenderer>("Ring").enabled);
        Host.Run(0.1f);
        Input.SetAxis("Vertical", 0);
        Assert.True(Game.Player.position.z > 0.1f);
    }

    [Fact]
    public void WithoutTheIntroTheGameStartsInControl()
    {
        Game.Load();
        Assert.True(CinematicManager.Instance.introFinished);
        Assert.True(Character.CharacterController.Instance.rend.enabled);
        Assert.False(CameraController.Instance.freeCam);
        Assert.True(Game.Get<LineRenderer>("Ring").enabled);
    }
}
