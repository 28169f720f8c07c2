// The start: plays Unity's part. Loads the game scene, runs its frames, and turns each command
// read from standard input into what a button, a trigger or the player does.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads one command per line, carries it out, then runs its frames through Wait, until the input
/// ends or the game asks for a scene other than "game".
/// </summary>
public static class Program {

    public static void Main () {
        GameScene.Build ();
        string line = "";
        // The first pass runs an empty command, which gives one frame before anything is read.
        while (GameScene.Wait (Command (line.Split (' ', StringSplitOptions.RemoveEmptyEntries)))) {
            line = Console.ReadLine ();
            // The end of input stops the program.
            if (line == null) {
                return;
            }
        }
    }

    // Carries out one command; returns the seconds of frames that run after it.
    static float Command (string[] words) {
        try {
            // A blank line still runs one frame.
            if (words.Length == 0) {
                return GameScene.FrameTime;
            }
            switch (words[0]) {
            case "show":
                GameScene.Show ();
                break;
            case "wait":
                // "wait 1.5" runs 1.5 seconds of frames; the invariant culture makes the dot the
                // decimal mark.
                return float.Parse (words[1], CultureInfo.InvariantCulture);
            case "go":
                Vector3 position = new Vector3 (float.Parse (words[1], CultureInfo.InvariantCulture), float.Parse (words[2], CultureInfo.InvariantCulture), float.Parse (words[3], CultureInfo.InvariantCulture));
                GameObject.Find ("FPSController").transform.position = position;
                Console.WriteLine ("The player is at " + position + ".");
                break;
            case "key":
                // Enum.Parse is case-sensitive, so "space" fails where "Space" works; the catch
                // reports it.
                Input.keysDown.Add ((KeyCode)Enum.Parse (typeof (KeyCode), words[1]));
                Console.WriteLine (words[1] + " is down for a frame.");
                break;
            default:
                GameObject target = GameObject.Find (words[0]);
                // The argument is parsed first so an unknown word can be reported; "Tree" with no
                // method word throws below, and the catch reports it.
                object argument = words.Length > 2 ? GameScene.Argument (words[2]) : null;
                if (target == null) {
                    Console.WriteLine ("No object " + words[0] + " is in the scene.");
                } else if (words.Length > 2 && argument == null) {
                    Console.WriteLine ("No item type, number, object or recipe is called " + words[2] + ".");
                } else {
                    Console.WriteLine ("> " + words[0] + "." + words[1] + "(" + (words.Length > 2 ? words[2] : "") + ")");
                    // Sends the one parsed argument, or none when only an object and a method are
                    // given.
                    target.SendMessage (words[1], words.Length > 2 ? new[] { argument } : new object[0]);
                }
                break;
            }
        } catch (Exception e) {
            // Still returns one frame's time, so a failed command also advances the game.
            Console.WriteLine ("That did not work: " + e.Message);
        }
        return GameScene.FrameTime;
    }
}
