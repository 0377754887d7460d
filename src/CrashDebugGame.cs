using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Blaster {
    // Builds for Windows or the Xbox start through Program.cs instead.
#if !(WINDOWS || XBOX)
    static class Program {
        static void Main(string[] args) {
            // Any exception escaping the main game's Run ends up here. The using block has already
            // disposed the game before the crash screen starts.
            try {
                using (Game1 game = new Game1()) {
                    game.Run();
                }
            } catch (Exception ex) {
                // A second Game instance is run to show the error, so the failure can be read on
                // screen. MonoGame keeps the first game's GL context queued for deletion on the
                // display that SDL closed with it, which would crash the second; it is dropped.
                ((System.Collections.IList)typeof(GraphicsDevice).GetField("_disposeContexts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
                using (CrashDebugGame crashGame = new CrashDebugGame(ex)) {
                    crashGame.Run();
                }
            }
        }
    }
#endif

    public class CrashDebugGame : Game {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        readonly Exception exception;

        public CrashDebugGame(Exception exception) {
            this.exception = exception;
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            graphics.PreferMultiSampling = true;
            graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 0;
            // Changes are applied in the constructor so the 1280x720 windowed mode is set before
            // the device draws.
            graphics.ApplyChanges();
        }

        protected override void LoadContent() {
            // The path climbs out of RootDirectory "Content" and back in, so it resolves to
            // Content\Fonts\smallText1.
            font = Content.Load<SpriteFont>(@"..\Content\Fonts\smallText1");
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime) {
            // Button B on the first gamepad closes the crash screen.
            if(GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed) Exit();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime) {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();
            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(100, 120), Color.White);
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(100, 140), Color.White);
            // The trace is drawn from y 160 downward. Long traces can run past the bottom of the
            // 720-pixel screen.
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
