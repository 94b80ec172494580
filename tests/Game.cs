/*
 * Sets up each test. It resets the shared Host, sends its output to a fresh log, seeds Random with
 * 1 and clears the static playerDead flag so runs repeat. It then loads scene 0 with playIntro
 * chosen before the first step.
 */
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's game scene into an emptied engine; the returned log holds what it printed.
/// </summary>
static class Game
{
    public static StringWriter Load(bool playIntro = false)
    {
        Host.Reset();
        var log = new StringWriter();
        Host.output = log;
        Random.InitState(1);
        GameParameters.playerDead = false;
        Scene.Register();
        Host.Load(0);
        Object.FindObjectOfType<CinematicManager>().playIntro = playIntro;
        Host.Step();
        return log;
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Counts the log lines that contain the text anywhere, so a fragment such as "play Footstep"
    /// matches any source that logs it.
    /// </summary>
    public static int Count(StringWriter log, string text) => log.ToString().Split('\n').Count(l => l.Contains(text));

    public static Transform Player => Character.CharacterController.Instance.transform;

    public static float Ground(Vector3 p) => World.Instance.GetHeightAtPosition(p);
}
