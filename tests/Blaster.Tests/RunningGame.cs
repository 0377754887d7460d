using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    /// <summary>
    /// The game itself, in its window (Xvfb in CI), started once for all the tests that play it:
    /// MonoGame cannot start a second game after the first in one process.
    /// </summary>
    public sealed class RunningGame : IDisposable
    {
        static readonly MethodInfo SetKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);

        public readonly Game1 Game;
        public readonly string SaveFolder;

        public RunningGame()
        {
            SaveFolder = Path.Combine(Path.GetTempPath(), "blaster-saves-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Game = new Game1();
            Game.IsFixedTimeStep = false;
            // A small back buffer keeps the software renderer quick; the game draws as it would.
            var graphics = Get<GraphicsDeviceManager>(Game, "graphics");
            graphics.PreferredBackBufferWidth = 320;
            graphics.PreferredBackBufferHeight = 180;
            graphics.ApplyChanges();
            Frame();
        }

        /// <summary>Runs one update and draw with these keys held.</summary>
        public void Frame(params Keys[] held)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(held) });
            Game.RunOneFrame();
        }

        public void Frames(int count, params Keys[] held)
        {
            for (int i = 0; i < count; i++) Frame(held);
        }

        /// <summary>A key goes down for one frame and up the next, as a click.</summary>
        public void Press(Keys key)
        {
            Frame(key);
            Frame();
        }

        public int State { get { return Get<int>(Game, "Game_State"); } }

        /// <summary>Back to the main menu with level 1 behind it, as at the start.</summary>
        public void ToMenu()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Set(Game, "Game_State", 20);
            Set(Game, "G_Menu_SelectedOption", 1);
            while (Get<bool>(Game, "G_MENU_NeedToLoadMenu")) Frame();
            Frame();
        }

        /// <summary>Campaign level 1 loaded through the level start, the intro passed with A.</summary>
        public void PlayLevelOne()
        {
            Set(Game, "G_Game_Mode", 100);
            Set(Game, "G_GameLevel", 1);
            Set(Game, "G_Draw_LoadingDotsCounter", 1);
            Set(Game, "Game_State", 95);
            Frame();
            Press(Keys.A);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<RunningGame> { }
}
