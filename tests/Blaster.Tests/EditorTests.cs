/*
 * Tests the level editor of Game1 through GameAccess helpers that set, read and call its members
 * named by strings. The paste and scroll tests each build their own game with Bare() and drive one
 * editor method after setting its fields by hand. EditorTests shares one RunningGame from the
 * "game" collection and covers saving and loading baddies, drawing a sprite and the editor's keys
 * in a running game. Map blocks are addressed by column, row and layer, and sheet images by x + y
 * * 16.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    public class EditorPasteTests
    {
        [Fact]
        public void A_pasted_block_goes_into_its_layer_with_the_editor_values()
        {
            var game = Bare();
            // These three values go into the block along with its images. They are read back at
            // pixel 640, 640, which is block 10 at 64 pixels a block.
            Set(game, "Editor_SxSyCoords", new Vector2(3, 4));
            Set(game, "Editor_Sw_Value", 2);
            Set(game, "Editor_NG_Value", 6);
            // Layer 3 goes first: painting the other layers over it keeps its pickup.
            foreach (var (layer, image) in new[] { (3, 16), (0, 5), (1, 7), (2, 9) })
            {
                Set(game, "Editor_Block_Layer", layer);
                Set(game, "Editor_Block_Image", image);
                Call(game, "Paste_A_Block", 10, 10);
            }
            Assert.Equal(5, Call(game, "Get_A_Block", 10, 10, 0));
            Assert.Equal(7, Call(game, "Get_A_Block", 10, 10, 1));
            Assert.Equal(9, Call(game, "Get_A_Block", 10, 10, 2));
            Assert.Equal(16, Call(game, "Get_A_Block", 10, 10, 3));
            Assert.Equal(new Vector2(3, 4), Call(game, "GetBlock_SxSy", 640, 640));
            Assert.Equal(2, Call(game, "GetBlock_Sw", 640, 640));
            Assert.Equal(6, Call(game, "GetBlock_NG", 640, 640));
        }

        [Fact]
        public void A_group_pastes_the_marked_sheet_rectangle_ending_at_the_mouse()
        {
            var game = Bare();
            Set(game, "Editor_Block_Layer", 1);
            // Marks a 3 by 3 rectangle of the image sheet, columns 2 to 4 and rows 1 to 3. Pasting
            // at block 10, 10 puts its bottom-right corner there, so it covers blocks 8 to 10 each
            // way.
            Set(game, "Editor_GrabCoords_TL", new Vector2(2, 1));
            Set(game, "Editor_GrabCoords_BR", new Vector2(4, 3));
            Call(game, "Paste_Group_Blocks", 10, 10);
            // The sheet cell at column x, row y is image x + y * 16. Cell (2, 1) lands on block
            // (8, 8) as 18, and cell (4, 3) lands on block (10, 10) as 52.
            Assert.Equal(2 + 1 * 16, Call(game, "Get_A_Block", 8, 8, 1));
            Assert.Equal(3 + 2 * 16, Call(game, "Get_A_Block", 9, 9, 1));
            Assert.Equal(4 + 3 * 16, Call(game, "Get_A_Block", 10, 10, 1));
            // Block 11 is past the rectangle's right edge, so it stays empty.
            Assert.Equal(0, Call(game, "Get_A_Block", 11, 10, 1));
        }
    }

    public class EditorScrollTests
    {
        [Fact]
        public void The_mouse_past_the_window_edge_scrolls_the_map_a_block_a_frame()
        {
            var game = Bare();
            // 500 is the editor state, the one F1 opens from play in the last test.
            Set(game, "Game_State", 500);
            Set(game, "Player_X", 2000f);
            Set(game, "Player_Y", 1000f);
            // An X of -5 is left of the window, so the view moves one block of 64 pixels to the
            // left: 2000 becomes 1936.
            Set(game, "Mouse_Current", new MouseState(-5, 300, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Call(game, "Update_Editor_Input");
            Assert.Equal(1936f, Get<float>(game, "Player_X"));
            // Both draw starts fall on whole blocks: 1280 is 20 blocks and 640 is 10.
            Assert.Equal(1280, Get<int>(game, "G_Map_Draw_Start_X"));
            Assert.Equal(640, Get<int>(game, "G_Map_Draw_Start_Y"));
        }
    }

    [Collection("game")]
    public class EditorTests
    {
        readonly RunningGame run;
        readonly Game1 game;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test here starts from the menu of
        /// the shared game.
        /// </summary>
        public EditorTests(RunningGame run) { this.run = run; game = run.Game; run.ToMenu(); }

        [Fact]
        public void Baddies_saved_with_a_level_load_back_in_their_slots()
        {
            // Saved files go under the temporary folder this sets up; the last test finds its
            // Level1 files in Content/LevelData there.
            InTempFolder();
            Call(game, "Clear_ALL_Baddie_Data");
            Call(game, "Create_A_Baddie", 3, new Vector2(500, 600));
            Call(game, "Create_A_Baddie", 7, new Vector2(1000, 2000));
            Call(game, "Save_BaddieData", "Level49");
            Call(game, "Clear_ALL_Baddie_Data");
            Assert.True((bool)Call(game, "Load_BaddieData", "Level49"));
            // Baddies fill slots in the order they were created, so slot 0 holds image 3 and slot
            // 1 holds image 7. Slot 2 stays empty with image 0, and Level48, never saved, gives
            // false.
            var baddies = Get<Game1.Class_Baddies[]>(game, "Baddie_Data");
            Assert.Equal(3, baddies[0].Image);
            Assert.Equal(new Vector2(500, 600), baddies[0].Coords);
            Assert.Equal(7, baddies[1].Image);
            Assert.True(baddies[1].IsAlive);
            Assert.Equal(0, baddies[2].Image);
            Assert.False((bool)Call(game, "Load_BaddieData", "Level48"));
        }

        [Fact]
        public void A_baddie_sprite_is_turned_a_quarter_turn_about_its_centre()
        {
            var device = game.GraphicsDevice;
            var target = new RenderTarget2D(device, 128, 128);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            // Image 2 is drawn 64 wide and 32 high; turned a quarter, it stands 32 wide, 64 high.
            Call(game, "Draw_A_Baddie", 2, 64, 64, Color.White, 0f);
            device.SetRenderTarget(null);
            var pixels = new Color[128 * 128];
            target.GetData(pixels);
            target.Dispose();
            // The pixel index is y * 128 + x. This is x 78, y 94, which is 14 right of and 30
            // below the centre. It lies inside the turned 32 by 64 sprite but outside the unturned
            // one, which reaches only 16 below.
            Assert.NotEqual(Color.Black, pixels[(64 + 30) * 128 + 64 + 14]);
            // Pixel (94, 64) is 30 right of centre. It lies inside the unturned 64-wide sprite but
            // past the turned sprite's half-width of 16, so it must stay black.
            Assert.Equal(Color.Black, pixels[64 * 128 + 64 + 30]);
        }

        [Fact]
        public void The_editor_opens_from_play_and_its_keys_save_clear_and_load_the_level()
        {
            run.PlayLevelOne();
            string dir = InTempFolder();
            run.Press(Keys.F1);
            Assert.Equal(500, run.State);

            run.Press(Keys.N);
            Assert.Equal(2, Get<int>(game, "Editor_Block_Layer"));
            // Two steps up and one down leave level number 1, so the save below writes Level1.
            run.Press(Keys.OemCloseBrackets);
            run.Press(Keys.OemCloseBrackets);
            run.Press(Keys.OemOpenBrackets);
            Assert.Equal(1, Get<int>(game, "Editor_LevelNumber"));
            // Shift and S held for one frame save both the map and its baddies; the files are
            // checked after a further frame with no key held.
            run.Frame(Keys.LeftShift, Keys.S);
            run.Frame();
            Assert.True(File.Exists(Path.Combine(dir, "Content", "LevelData", "Level1.map")));
            Assert.True(File.Exists(Path.Combine(dir, "Content", "LevelData", "Level1.bad")));

            run.Frame(Keys.C);
            run.Frame();
            // After C, block 20, 14 on layer 1 reads 0, and L loads the saved level back so that
            // it reads 172 again.
            Assert.Equal(0, Call(game, "Get_A_Block", 20, 14, 1));
            run.Press(Keys.L);
            Assert.Equal(172, Call(game, "Get_A_Block", 20, 14, 1));

            // F2 steps the editor through states 500, 510 and 600 and back to 500; F1 then leaves
            // for state 110.
            run.Press(Keys.F2);
            Assert.Equal(510, run.State);
            run.Press(Keys.F2);
            Assert.Equal(600, run.State);
            run.Press(Keys.F2);
            Assert.Equal(500, run.State);
            run.Press(Keys.F1);
            Assert.Equal(110, run.State);
        }
    }
}
