using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Engine.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        Engine.RegisterScene("Preloader", PreloaderScene.Build);
        Engine.RegisterScene("Ingame", IngameScene.Build);
        Prefabs.Register();
        SceneManager.LoadScene("Preloader");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line.Trim()))
                return;
        }
        Engine.Quit();
    }

    static bool Command(string line)
    {
        var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
            return true;
        var arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "tap":
            case "press":
                var go = Engine.Find(arg);
                if (go == null)
                    Console.WriteLine("> no active object " + arg);
                else if (parts[0] == "tap")
                    Engine.Tap(go);
                else
                    Engine.Press(go);
                break;
            case "move":
                var xyz = arg.Split(' ');
                Engine.MoveTo(new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2])));
                break;
            case "release":
                Engine.Release();
                break;
            case "wait":
                Engine.Run(Number(arg));
                break;
            case "away":
                Engine.Away(Number(arg));
                break;
            case "look":
                Console.Write(Engine.Look(arg == null ? null : Engine.Find(arg)));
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
                Console.WriteLine("> commands: tap NAME, press NAME, move X Y Z, release, wait SECONDS, away SECONDS, look [NAME], pause, resume, quit");
                break;
        }
        return true;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
