// The start: does the engine's part, loading the game scene and running the player loop on the
// commands typed on stdin (wait SECONDS, press BUTTON, axis NAME VALUE).
using System;
using System.Globalization;
using UnityEngine;

Scene.Register();
Host.Load(0);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    float value = 0;
    bool number = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    if (words.Length == 2 && words[0] == "wait" && number)
        Host.Run(value);
    else if (words.Length == 2 && words[0] == "press")
    {
        Input.Press(words[1]);
        Host.Step();
    }
    else if (words.Length == 3 && words[0] == "axis" && number)
        Input.SetAxis(words[1], value);
    else if (words.Length > 0)
        Host.Print("Unknown command: " + line);
}
