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
    /// <summary>
    /// Assemblies loaded anew into each context, so their statics start over. Any other name
    /// resolves to the default context and is shared, which keeps xUnit's assertion types the same
    /// on both sides.
    /// </summary>
    static readonly string[] Own = { "TrueTycoon", "UnityEngine", "TrueTycoon.Tests", "Newtonsoft.Json", "TrueTycoon.Host" };

    public static bool Run(object test, string method)
    {
        // In the default context this copies the test into a new context and returns true so the
        // caller returns. Inside the new context the check fails and the test body runs there.
        if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
            return false;
        // The method is looked up by name on a new instance of the test class as loaded in the new
        // context, so it must be public.
        InContext(test.GetType(), type => Call(type.GetMethod(method), Activator.CreateInstance(type)));
        return true;
    }

    // Runs the static method `method` of `type`, with `args`, in a load context of its own.
    public static void RunStatic(Type type, string method, params object[] args)
    {
        InContext(type, t => Call(t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static), null, args));
    }

    public static void Call(MethodInfo method, object target, params object[] args)
    {
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the test's own exception with its stack, so a failing assertion is reported
            // as itself and not wrapped.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    static void InContext(Type type, Action<Type> run)
    {
        var context = new Context();
        try
        {
            run(context.LoadFromAssemblyName(type.Assembly.GetName()).GetType(type.FullName));
        }
        finally
        {
            // Unloads the collectible context even when the test throws, so a failed test leaves
            // no loaded copy behind.
            context.Unload();
        }
    }

    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            // Returning null lets the default context supply the assembly.
            return Array.IndexOf(Own, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
        }
    }
}

// Starts the game as the host does: a new save folder, the project's scenes and prefabs, the Preloader scene.
public static class Game
{
    public static string Start()
    {
        // A new folder for each start, so no test reads another's save.
        var saveFolder = Path.Combine(Path.GetTempPath(), "TrueTycoon.Tests", Guid.NewGuid().ToString("N"));
        Boot(saveFolder, 0f);
        // One frame, so the Preloader scene starts before a save is written or a dialog is looked
        // for.
        Engine.Frame();
        return saveFolder;
    }

    static void Boot(string saveFolder, float awaySeconds)
    {
        // Order matters: the engine is reset and its clock set before the scenes are registered,
        // and the scenes are registered before the first one loads.
        Engine.Reset(saveFolder);
        Engine.Away(awaySeconds);
        Engine.RegisterScene("Preloader", PreloaderScene.Build);
        Engine.RegisterScene("Ingame", IngameScene.Build);
        Prefabs.Register();
        SceneManager.LoadScene("Preloader");
    }

    // Opens the first city as a player who has come back with the tutorial at that step (past the last step: the whole
    // tutorial done, every feature it unlocks unlocked); 0 is a new player. Returns the save folder.
    public static string Open(int tutorialStep = 0)
    {
        // Step 0 calls the overload below with null, so no save is written and the game starts as
        // a new player.
        return tutorialStep > 0 ? Open(data => data.Tutorial.StepID = tutorialStep) : Open(null);
    }

    // Opens the city as a player who comes back with a save: past the tutorial, last in Pineville, changed by `change`;
    // `before` may put more into the save folder before the game reads it. Returns the save folder.
    public static string Open(Action<PlayerData> change, Action<string> before = null)
    {
        var saveFolder = Start();
        if (change != null)
        {
            var data = new PlayerData { LastOpenedCityName = "Pineville", LastPlayDate = TimeService.Now.Ticks, AppVersion = Application.version, InstallDate = TimeService.Today.Ticks };
            data.Tutorial = new TutorialData { StepID = 99, CachedGoals = new System.Collections.Generic.List<long>() };
            change(data);
            // Written encrypted, as the game's own saves are, while the Preloader still waits for
            // the GDPR dialog, so the game reads this save.
            File.WriteAllText(Path.Combine(saveFolder, "PlayerData.txt"), CryptographyService.Encrypt(JsonUtility.ToJson(data)));
        }
        if (before != null)
            before(saveFolder);
        Assert.True(RunUntil(() => Engine.Find("Accept") != null, 5f), "the GDPR dialog is not shown");
        Tap("Accept");
        Assert.True(RunUntil(() => World.IsInitialized && StateController.CurrentState == State.idle, 10f), "the city has not opened");
        return saveFolder;
    }

    // Starts the game again on the save folder of a game that has quit, with the device clock `awaySeconds` on, as a
    // new process of the app (a load context of its own), and there runs the static method `then` of `type` with `args`.
    public static void Restart(string saveFolder, float awaySeconds, Type type, string then, params object[] args)
    {
        // The type goes by name, because a Type of the default context is not the same type inside
        // the new one.
        Fresh.RunStatic(typeof(Game), nameof(Reopen), saveFolder, awaySeconds, type.FullName, then, args);
    }

    static void Reopen(string saveFolder, float awaySeconds, string type, string then, object[] args)
    {
        Boot(saveFolder, awaySeconds);
        Assert.True(RunUntil(() => World.IsInitialized && StateController.CurrentState == State.idle, 10f), "the city has not opened again");
        // The arguments are passed as one array, so `then` must take a single object[] parameter.
        Fresh.Call(typeof(Game).Assembly.GetType(type).GetMethod(then, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static), null, new object[] { args });
    }

    // Drags a new block from the HUD's item to that point of the city, as a player does.
    public static void Drag(Vector3 to)
    {
        Engine.Press(Engine.Find("ObjectItem"));
        Engine.MoveTo(to);
        Engine.Release();
    }

    public static void Tap(string name)
    {
        var go = Engine.Find(name);
        Assert.True(go != null, "no active object " + name);
        Engine.Tap(go);
    }

    // The real seconds since `start`: the device clock moves on with them between a save and a later read.
    public static float Since(DateTime start)
    {
        // Wall-clock time, not engine frames, so it bounds how far the device clock has moved.
        return (float)(DateTime.Now - start).TotalSeconds;
    }

    // Runs frames until the condition holds or the time is over; tells whether it held.
    public static bool RunUntil(Func<bool> condition, float maxSeconds)
    {
        // Time counts in engine frame steps, not real time. The condition is checked once more
        // after the last frame.
        for (float time = 0f; time < maxSeconds; time += Engine.FrameStep)
        {
            if (condition())
                return true;
            Engine.Frame();
        }
        return condition();
    }
}
