using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Blaster;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Blaster.Tests
{
    /// <summary>
    /// Reaches the game's own private members, as the game's other parts do.
    /// </summary>
    static class GameAccess
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>A Game1 without a window: only its level, baddie and storage logic is used.</summary>
        public static Game1 Bare()
        {
            var game = (Game1)RuntimeHelpers.GetUninitializedObject(typeof(Game1));
            Set(game, "Map_Data", new long[400, 240]);
            return game;
        }

        public static object Call(object target, string name, params object[] args)
        {
            var method = target.GetType().GetMethods(All).Single(m => m.Name == name
                && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType())));
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, All).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, All).SetValue(target, value);
        }

        /// <summary>Runs the test in a fresh folder of its own, as the game's working folder.</summary>
        public static string InTempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "blaster-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Content", "LevelData"));
            Directory.SetCurrentDirectory(dir);
            return dir;
        }
    }
}
