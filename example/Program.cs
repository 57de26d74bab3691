/*
 * Runs a console driver for the game. It resets the engine with a save folder, registers the two
 * scenes and the prefabs, loads the preloader scene and steps one frame. It then reads commands
 * from standard input until input ends or quit is given. Command splits each line into a verb and
 * an argument and turns them into an Engine call. Found, Position and Number parse the argument
 * and print a message starting with '> ' when it cannot be used. An InvalidOperationException from
 * a command is printed, and the loop goes on with the next line.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        // The save folder is the first argument or 'save', made absolute against the current
        // directory.
        Engine.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        Engine.RegisterScene("Preloader", PreloaderScene.Build);
        Engine.RegisterScene("Ingame", IngameScene.Build);
        Prefabs.Register();
        SceneManager.LoadScene("Preloader");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Command returns false only for quit, which has already called Engine.Quit, so
                // Main returns without reaching the Quit below. End of input falls through to it
                // instead.
                if (!Command(line.Trim()))
                    return;
            }
            catch (InvalidOperationException e)
            {
                Console.WriteLine("> " + e.Message);
            }
        }
        Engine.Quit();
    }

    static bool Command(string line)
    {
        // Splits off the first word as the verb and keeps the rest as one argument, which is
        // trimmed below. A blank line yields no parts and is skipped.
        var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        var arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "tap":
            case "press":
            case "move":
                // The argument is a position only when it is exactly three numbers; otherwise it
                // is looked up as an object name. So 'tap 1 2 3' taps a point and 'tap Play' taps
                // the object found by that name. If neither works, Found has already printed a
                // message and nothing happens.
                var at = Position(arg);
                var go = at.HasValue ? null : Found(arg);
                if (parts[0] == "tap" && at.HasValue)
                    Engine.Tap(at.Value);
                else if (parts[0] == "tap" && go != null)
                    Engine.Tap(go);
                else if (parts[0] == "press" && at.HasValue)
                    Engine.Press(at.Value);
                else if (parts[0] == "press" && go != null)
                    Engine.Press(go);
                else if (at.HasValue)
                    Engine.MoveTo(at.Value);
                else if (go != null)
                    Engine.MoveTo(go);
                break;
            case "slide":
                // The argument is 'NAME VALUE' split on single spaces. A missing value reaches
                // Number as null, which fails to parse and prints a message.
                var nameValue = (arg ?? "").Split(' ');
                var slider = Found(nameValue[0]);
                var value = Number(nameValue.Length > 1 ? nameValue[1] : null);
                if (slider != null && value.HasValue)
                    Engine.Slide(slider, value.Value);
                break;
            case "release":
                Engine.Release();
                break;
            case "wait":
                var seconds = Number(arg);
                if (seconds.HasValue)
                    Engine.Run(seconds.Value);
                break;
            case "away":
                seconds = Number(arg);
                if (seconds.HasValue)
                    Engine.Away(seconds.Value);
                break;
            case "look":
                // Without an argument, Look gets null. With one, nothing is printed unless the
                // named object is found.
                var root = arg == null ? null : Found(arg);
                if (arg == null || root != null)
                    Console.Write(Engine.Look(root));
                break;
            case "pause":
                Engine.Pause();
                break;
            case "resume":
                Engine.Resume();
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                Console.WriteLine("> commands: tap NAME|X Y Z, press NAME|X Y Z, move X Y Z|NAME, slide NAME VALUE, release, wait SECONDS, away SECONDS, look [NAME], pause, resume, quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// Returns what Engine.Find gives for the name, and prints a message when the name is null or
    /// nothing comes back.
    /// </summary>
    static GameObject Found(string name)
    {
        var go = name == null ? null : Engine.Find(name);
        if (go == null)
            Console.WriteLine("> no active object " + name);
        return go;
    }

    /// <summary>
    /// Accepts exactly three space-separated values, parsed with the invariant culture so the
    /// decimal mark is always a dot. Input such as '1 2' or '1 2 3 4' gives null without a message,
    /// which lets callers fall back to a name lookup.
    /// </summary>
    static Vector3? Position(string arg)
    {
        var xyz = (arg ?? "").Split(' ');
        var values = new float[3];
        for (int i = 0; i < values.Length; i++)
        {
            if (xyz.Length != values.Length || !float.TryParse(xyz[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                return null;
        }
        return new Vector3(values[0], values[1], values[2]);
    }

    /// <summary>
    /// AllowThousands permits group separators, so '1,000' parses as 1000. Null or unparsable text
    /// prints a message and gives null.
    /// </summary>
    static float? Number(string s)
    {
        float value;
        if (float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            return value;
        Console.WriteLine("> not a number " + s);
        return null;
    }
}
