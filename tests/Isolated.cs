// Runs a test body in a load context of its own, so that each run starts as a new start of the
// game: fresh static state (the game's singletons, the engine's scene, time) and its own data folder.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Isolated
{
    static readonly string[] Fresh = { "UnityEngine", "Plugins", "Assembly-CSharp", "Tests", "System.Runtime.Serialization.Formatters" };

    class Context : AssemblyLoadContext
    {
        public Context() : base(false) { }

        protected override Assembly Load(AssemblyName name) =>
            Array.IndexOf(Fresh, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    // A new data folder, as on a device where the game never ran.
    public static string NewDevice()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Starts the game on that device and runs the body; body must capture nothing.
    public static void Run(Action body, string device = null)
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", device ?? NewDevice());
        var context = new Context();
        using (context.EnterContextualReflection())
        {
            MethodInfo m = body.Method;
            Type type = context.LoadFromAssemblyName(new AssemblyName("Tests")).GetType(m.DeclaringType.FullName);
            MethodInfo fresh = type.GetMethod(m.Name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            object target = fresh.IsStatic ? null : type.GetField("<>9", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) ?? Activator.CreateInstance(type);
            try
            {
                fresh.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}

// What the tests do as the player does: run frames, find and click objects.
static class Play
{
    public static void Frames(int count, float deltaTime = 1 / 30f)
    {
        for (int i = 0; i < count; i++) Host.Frame(deltaTime);
    }

    // Runs frames until the condition holds; fails past the limit of seconds.
    public static void Until(Func<bool> condition, float seconds, float deltaTime = 0.1f)
    {
        for (float t = 0; !condition(); t += deltaTime)
        {
            Assert.True(t < seconds, "condition not met within " + seconds + " s");
            Host.Frame(deltaTime);
        }
    }

    public static void Click(string name) => Assert.True(Host.Click(GameObject.Find(name)), name + " takes no click");
}
