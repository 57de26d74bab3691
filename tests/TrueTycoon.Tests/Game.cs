using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs a test in a load context of its own, so that the game's and the engine's static state start anew, as in a new
// play session of Unity. A test begins with `if (Fresh.Run(this, nameof(Test))) return;`.
public static class Fresh
{
    static readonly string[] Own = { "TrueTycoon", "UnityEngine", "TrueTycoon.Tests", "Newtonsoft.Json" };

    public static bool Run(object test, string method)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
            return false;
        var context = new Context();
        try
        {
            var type = context.LoadFromAssemblyName(typeof(Fresh).Assembly.GetName()).GetType(test.GetType().FullName);
            type.GetMethod(method).Invoke(Activator.CreateInstance(type), null);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
        return true;
    }

    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return Array.IndexOf(Own, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }
}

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

    // Opens the first city as a player who has come back with the tutorial at that step (past the last step: the whole
    // tutorial done, every feature it unlocks unlocked); 0 is a new player. Returns the save folder.
    public static string Open(int tutorialStep = 0)
    {
        var saveFolder = Start();
        if (tutorialStep > 0)
        {
            var data = new PlayerData { LastOpenedCityName = "Pineville", LastPlayDate = TimeService.Now.Ticks, AppVersion = Application.version, InstallDate = TimeService.Today.Ticks };
            data.Tutorial = new TutorialData { StepID = tutorialStep, CachedGoals = new System.Collections.Generic.List<long>() };
            File.WriteAllText(Path.Combine(saveFolder, "PlayerData.txt"), CryptographyService.Encrypt(JsonUtility.ToJson(data)));
        }
        Assert.True(RunUntil(() => Engine.Find("Accept") != null, 5f), "the GDPR dialog is not shown");
        Tap("Accept");
        Assert.True(RunUntil(() => World.IsInitialized && StateController.CurrentState == State.idle, 10f), "the city has not opened");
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
