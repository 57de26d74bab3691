using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does: a new save folder, the project's scenes and prefabs, the Preloader scene.
public static class Game
{
    public static string Start()
    {
        var saveFolder = Path.Combine(Path.GetTempPath(), "TrueTycoon.Tests", Guid.NewGuid().ToString("N"));
        Engine.Reset(saveFolder);
        Engine.RegisterScene("Preloader", PreloaderScene.Build);
        Engine.RegisterScene("Ingame", IngameScene.Build);
        Prefabs.Register();
        SceneManager.LoadScene("Preloader");
        Engine.Frame();
        return saveFolder;
    }

    public static void Tap(string name)
    {
        var go = Engine.Find(name);
        Assert.True(go != null, "no active object " + name);
        Engine.Tap(go);
    }

    // Runs frames until the condition holds or the time is over; tells whether it held.
    public static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float time = 0f; time < maxSeconds; time += Engine.FrameStep)
        {
            if (condition())
                return true;
            Engine.Frame();
        }
        return condition();
    }
}
