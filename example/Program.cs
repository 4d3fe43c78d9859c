// Plays the engine's part: builds the scene, reads one line of input a frame, runs the frame and
// prints what the scripts did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Drives one of the three scenes from standard input, one frame per line. The words of a line
// become that frame's keys, buttons, axis values, mouse motion or slider setting in the static
// Input sets. Engine.Frame then runs the scripts and clears those sets, so each word lasts only
// for its own line, and a status line is printed after each frame. The invariant culture makes
// number parsing and printing use a dot. The loop ends at end of input or once
// Application.quitting fires.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

string[] scenes = { "player", "basilica", "gallery" };
if (args.Length != 1 || !scenes.Contains(args[0]))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- player|basilica|gallery");
    return 1;
}

var quit = false;
Application.quitting += () => quit = true;
var scene = Scene.Load(args[0]);
var frame = 0;
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    foreach (var word in line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
    {
        var lower = word.ToLowerInvariant();
        var key = Enum.GetNames<KeyCode>().FirstOrDefault(n => n.ToLowerInvariant() == lower);
        if (lower.Length == 1 && "wasd".Contains(lower))
        {
            var axis = lower == "w" || lower == "s" ? "Vertical" : "Horizontal";
            // Words add up: "w w" gives Vertical 2, and "w s" gives 0.
            Input.axes[axis] = Input.axes.GetValueOrDefault(axis) + (lower == "w" || lower == "d" ? 1 : -1);
        }
        else if (key != null) Input.keysDown.Add(Enum.Parse<KeyCode>(key));
        else if (lower == "fire1") Input.buttonsDown.Add("Fire1");
        else if (lower == "reload") scene = Scene.Load(args[0]);
        else if (lower.StartsWith("mouse=") && lower[6..].Split(',') is [var dx, var dy]
            && float.TryParse(dx, out var x) && float.TryParse(dy, out var y))
        {
            Input.axes["Mouse X"] = x;
            Input.axes["Mouse Y"] = y;
        }
        else if (lower.StartsWith("slider=") && float.TryParse(lower[7..], out var value)) scene.slider.value = value;
        else Console.WriteLine("unknown input: " + word);
    }

    Engine.Frame();
    var body = scene.body.GetComponent<Rigidbody>();
    var text = $"frame {++frame} pos {body.position} vel {body.linearVelocity} fwd {scene.body.transform.forward} " +
        $"cam {scene.camera.transform.position} cursor {Cursor.lockState} {(Cursor.visible ? "visible" : "hidden")} " +
        $"volume {BackgroundMusic.instance.audioSource.volume:F2} slider {scene.slider.value:F2}";
    if (scene.animator != null)
    {
        text += $" walk {scene.animator.GetFloat("camminare"):F2}";
        // Removing the trigger takes it the way a state machine would, so one SetTrigger prints
        // "attaccare" only once.
        if (scene.animator.triggers.Remove("attaccare")) text += " attaccare";
    }
    Console.WriteLine(text);
}

Console.WriteLine(quit ? "Application.Quit() called: the run ends" : "end of input");
return 0;
