/*
 * Checks the Flower's Interactable. Its panel shows only while the player is inside the trigger
 * and inputs are not locked. A and X each fire a panel trigger and a Boing, detection events fire
 * once per change, and BoingBoing returns the scale to its start.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class InteractableTests
{
    [Fact]
    public void ThePromptShowsInsideTheTriggerAndAAndXUseIt()
    {
        var log = Game.Load();
        var flower = Game.Get<Interactable>("Flower");
        Assert.False(flower.panel.gameObject.activeSelf);
        Game.Player.position = flower.transform.position;
        Host.Step();
        Assert.True(flower.panel.gameObject.activeSelf);
        // The panel's first and second children hold the labels for A and X.
        Assert.Equal("Smell", flower.panel.transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("Shake", flower.panel.transform.GetChild(1).GetComponent<Text>().text);
        Assert.Equal(flower.panelAnchor.position, flower.panel.transform.position);
        Input.Press("A");
        Host.Step();
        Input.Press("X");
        Host.Step();
        Assert.Equal(1, Game.Count(log, "FlowerPanel: trigger pushA"));
        Assert.Equal(1, Game.Count(log, "FlowerPanel: trigger pushX"));
        Assert.Equal(2, Game.Count(log, "play Boing"));
        // At (0, 0, -5) the player is outside the trigger, so the panel hides on the next step.
        Game.Player.position = new Vector3(0, 0, -5);
        Host.Step();
        Assert.False(flower.panel.gameObject.activeSelf);
        // With lockInputs set, the panel stays hidden even inside the trigger.
        flower.lockInputs = true;
        Game.Player.position = flower.transform.position;
        Host.Step();
        Assert.False(flower.panel.gameObject.activeSelf);
    }

    [Fact]
    public void DetectionEnterFiresOnceUntilAnExit()
    {
        Game.Load();
        var flower = Game.Get<Interactable>("Flower");
        int enters = 0, exits = 0;
        var onEnter = new UnityEvent();
        onEnter.AddListener(() => enters++);
        var onExit = new UnityEvent();
        onExit.AddListener(() => exits++);
        // The flower's events are swapped for counting ones, so each firing is tallied.
        Scene.Set(flower, "onDetectionRadiusEnter", onEnter, "onDetectionRadiusExit", onExit);
        Game.Player.position = new Vector3(0, 0, -8);
        Host.Run(0.5f);
        // The first check outside the radius already counts an exit, with no enter before it;
        // staying on one side fires nothing more.
        Assert.Equal((0, 1), (enters, exits));
        Game.Player.position = Vector3.zero;
        Host.Run(0.5f);
        Assert.Equal((1, 1), (enters, exits));
        Game.Player.position = new Vector3(0, 0, -8);
        Host.Run(0.5f);
        Assert.Equal((1, 2), (enters, exits));
    }

    [Fact]
    public void BoingBoingPunchesTheScaleBackToItsStart()
    {
        var log = Game.Load();
        var flower = Game.Get<Interactable>("Flower");
        flower.BoingBoing();
        Host.Run(0.06f);
        Assert.NotEqual(Vector3.one, flower.transform.localScale);
        flower.BoingBoing();
        Host.Run(0.06f);
        Assert.NotEqual(Vector3.one, flower.transform.localScale);
        // A second BoingBoing during the first punch still ends at scale one 0.58 s after the
        // first call, so the punch settles on the starting scale and not on the punched one.
        Host.Run(0.46f);
        Assert.Equal(Vector3.one, flower.transform.localScale);
        Assert.Equal(2, Game.Count(log, "play Boing"));
    }
}
