/*
 * Checks the running game at its main menu: the assets it loaded, every sound and music call, and
 * moving through the menu, the controls screen and the credits. Each test starts from ToMenu on
 * the RunningGame shared with PlayTests, so the menu sits on option 1 with level 1 loaded behind
 * it.
 */
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly RunningGame run;

        public StartTests(RunningGame run) { this.run = run; run.ToMenu(); }

        [Fact]
        public void The_menu_opens_over_level_one_with_every_asset_loaded()
        {
            var game = run.Game;
            Assert.Equal(20, run.State);
            // The texture in slot 50 is expected to be 1024 by 1024.
            var textures = Get<Texture2D[]>(game, "Textures");
            Assert.Equal(1024, textures[50].Width);
            Assert.Equal(1024, textures[50].Height);
            var models = Get<Model[]>(game, "G_Models");
            // Each listed model slot must carry SkinningData with a "Take 001" clip, and a
            // SkinnedEffect on its first mesh, which the animated models need.
            foreach (int slot in new[] { 61, 62, 63, 64, 65, 66, 67, 68, 80 })
            {
                var skin = Assert.IsType<SkinningData>(models[slot].Tag);
                Assert.True(skin.AnimationClips.ContainsKey("Take 001"));
                Assert.IsType<SkinnedEffect>(models[slot].Meshes[0].Effects[0]);
            }
            // The crash screen's own spelling of the small font.
            var crashContent = new ContentManager(game.Services, "Content");
            // The path has backslashes and climbs out of the "Content" root, and the font must
            // still load from it.
            Assert.NotNull(crashContent.Load<SpriteFont>(@"..\Content\Fonts\smallText1"));
            // Level 1's start point, behind the menu.
            Assert.Equal(15 * 64 + 32, Get<float>(game, "Player_X"));
            // Y is 14 * 64 = 896, the block's top edge, while X is the block's centre, 992.
            Assert.Equal(14 * 64, Get<float>(game, "Player_Y"));
        }

        [Fact]
        public void Every_sound_and_both_music_calls_play_on_the_banks()
        {
            object audio = Get<object>(run.Game, "GameAudio");
            // Every constant field on the audio object's type is used as a sound id, so a new
            // constant is played by this test as well.
            var ids = audio.GetType().GetFields().Where(f => f.IsLiteral).Select(f => (int)f.GetRawConstantValue());
            foreach (int id in ids) Call(audio, "Play", id);
            for (int track = 0; track <= 5; track++) Call(audio, "Music_SetTrack", track);
            // The first swap must turn music off (0); the second turns it back on, and after
            // Update the music cue must be playing.
            Call(audio, "Music_SwapPaused");
            Assert.Equal(0, Get<int>(audio, "GameMusicOnOff"));
            Call(audio, "Music_SwapPaused");
            Call(audio, "Update");
            Assert.True(Get<Cue>(audio, "GameMusic_Cue").IsPlaying);
        }

        [Fact]
        public void The_menu_wraps_over_its_five_options()
        {
            // Up from option 1 wraps to option 5, and Down from 5 wraps back to 1.
            run.Press(Keys.Up);
            Assert.Equal(5, Get<int>(run.Game, "G_Menu_SelectedOption"));
            run.Press(Keys.Down);
            Assert.Equal(1, Get<int>(run.Game, "G_Menu_SelectedOption"));
        }

        [Fact]
        public void Controls_toggle_rumble_and_invert_and_go_back()
        {
            var game = run.Game;
            // Two Downs reach option 3, which opens the controls screen (30); one X and one Y set
            // rumble and invert to 0, and a second press of each restores them before Space goes
            // back to the menu.
            run.Press(Keys.Down);
            run.Press(Keys.Down);
            run.Press(Keys.Space);
            Assert.Equal(30, run.State);
            run.Press(Keys.X);
            run.Press(Keys.Y);
            Assert.Equal(0f, Get<float>(game, "G_Rumble_PowerOnOff"));
            Assert.Equal(0, Get<int>(game, "G_Invert_Y_Axis"));
            run.Press(Keys.X);
            run.Press(Keys.Y);
            run.Press(Keys.Space);
            Assert.Equal(20, run.State);
            Assert.Equal(1, Get<int>(game, "G_Invert_Y_Axis"));
        }

        [Fact]
        public void Credits_open_and_go_back()
        {
            // Three Downs reach option 4, whose screen (35) opens with Space and closes with Space
            // again.
            for (int i = 0; i < 3; i++) run.Press(Keys.Down);
            run.Press(Keys.Space);
            Assert.Equal(35, run.State);
            run.Press(Keys.Space);
            Assert.Equal(20, run.State);
        }
    }
}
