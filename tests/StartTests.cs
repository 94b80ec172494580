/*
 * Runs the program's entry point on commands fed through Console.SetIn and checks the log. Log
 * lines carry the simulated time, so the music starts at 0.02 s and the dialog at 8.02 s. The last
 * command, fly, is only reported as unknown.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartRunsTheSceneOnTypedCommands()
    {
        Host.Reset();
        var log = new StringWriter();
        Host.output = log;
        Console.SetIn(new StringReader("wait 9\npress A\npress A\nwait 7\naxis Vertical 1\nwait 1\nfly\n"));
        typeof(Scene).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        Assert.Contains("   0.02 AudioManager/MusicIntro: play MeadowIntro", log.ToString());
        Assert.Contains("   8.02 MainCanvas/Dialog: open = True", log.ToString());
        Assert.Equal(1, Game.Count(log, "PlayerBud: trigger hatch"));
        Assert.True(Game.Count(log, "play Footstep") > 1);
        Assert.Equal(1, Game.Count(log, "Unknown command: fly"));
    }
}
