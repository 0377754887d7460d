/*
 * Tests for the map grid, the level files and the view transform, run on a windowless Game1 from
 * Bare and reached through the GameAccess reflection helpers. Each grid cell is one long that
 * holds several layer bytes. The tests write layers and read them back, and check that coordinates
 * past the 400 by 240 grid are ignored. They also save a level into a fresh working folder and
 * load it into a second game, and check which points come out in front of the camera.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    public class LevelDataTests
    {
        [Fact]
        public void Each_layer_keeps_its_own_byte_of_the_cell()
        {
            var game = Bare();
            // SetBlock_Sw takes pixel coordinates (5 * 64 is block 5) while Set_A_Block takes
            // block coordinates; the Sw value is set first so the final assert shows the four
            // layer writes leave it alone.
            Call(game, "SetBlock_Sw", 5 * 64, 7 * 64, 2);
            Call(game, "Set_A_Block", 5, 7, 0, 3);
            Call(game, "Set_A_Block", 5, 7, 1, 172);
            Call(game, "Set_A_Block", 5, 7, 2, 240);
            Call(game, "Set_A_Block", 5, 7, 3, 128);
            // A second write to layer 1 replaces its byte rather than OR-ing into it: 172 then 119
            // must read 119, not 172 | 119 = 255.
            Call(game, "Set_A_Block", 5, 7, 1, 119);

            Assert.Equal(3, Call(game, "Get_A_Block", 5, 7, 0));
            Assert.Equal(119, Call(game, "Get_A_Block", 5, 7, 1));
            Assert.Equal(240, Call(game, "Get_A_Block", 5, 7, 2));
            Assert.Equal(128, Call(game, "Get_A_Block", 5, 7, 3));
            Assert.Equal(2, Call(game, "GetBlock_Sw", 5 * 64, 7 * 64));
            // The map draw reads the wall and floor bytes where Get_A_Block put them.
            long cell = Get<long[,]>(game, "Map_Data")[5, 7];
            // Layer 1 is the low byte and layer 0 the byte above it, so the raw cell gives 119 and
            // 3 here.
            Assert.Equal(119, cell & 255);
            Assert.Equal(3, (cell >> 8) & 255);
        }

        [Fact]
        public void Outside_the_map_a_block_reads_empty_and_is_not_written()
        {
            var game = Bare();
            // 400 and 240 are one past the last index of the grid that Bare creates, and -1 is
            // below the first; the writes must not throw, and the reads give 0.
            Call(game, "Set_A_Block", 400, 0, 1, 9);
            Call(game, "Set_A_Block", -1, 3, 1, 9);
            Assert.Equal(0, Call(game, "Get_A_Block", 400, 0, 1));
            Assert.Equal(0, Call(game, "Get_A_Block", 0, 240, 1));
            Assert.Equal(0, Call(game, "Get_A_Block", -1, 3, 1));
        }

        [Fact]
        public void A_saved_level_loads_back_with_its_play_area()
        {
            // Save_LevelData writes under the working folder, so each run gets its own empty
            // Content/LevelData.
            InTempFolder();
            var game = Bare();
            Call(game, "Set_A_Block", 10, 20, 0, 1);
            Call(game, "Set_A_Block", 30, 40, 1, 5);
            Call(game, "SetBlock_SxSy", 0, 0, new Vector2(12, 22));
            Call(game, "Save_LevelData", "Level7");

            // A second bare game starts with an all-empty grid, so anything read back must come
            // from the file.
            var other = Bare();
            Assert.True((bool)Call(other, "Load_LevelData", "Level7"));
            Assert.Equal(1, Call(other, "Get_A_Block", 10, 20, 0));
            Assert.Equal(5, Call(other, "Get_A_Block", 30, 40, 1));
            Assert.Equal(new Vector2(12, 22), Call(other, "GetBlock_SxSy", 0, 0));
            // The play area is expected to span the blocks that were set, (10,20) to (30,40); the
            // SxSy value at block 0,0 does not pull the minimum down to 0.
            Assert.Equal(new Vector2(10, 20), Get<Vector2>(other, "Map_Area_Mins"));
            Assert.Equal(new Vector2(30, 40), Get<Vector2>(other, "Map_Area_Maxs"));
            // A level name that was never saved makes the load report false.
            Assert.False((bool)Call(other, "Load_LevelData", "Level8"));
        }

        [Fact]
        public void Only_what_lies_in_front_of_the_camera_is_kept()
        {
            var game = Bare();
            // Facing angle 0 looks along -Z; a quarter turn looks along +X.
            Vector3 ahead = (Vector3)Call(game, "Calculate_Relative_View_Vector", new Vector3(0, 0, -30), 0f);
            Vector3 behind = (Vector3)Call(game, "Calculate_Relative_View_Vector", new Vector3(0, 0, 30), 0f);
            Vector3 turned = (Vector3)Call(game, "Calculate_Relative_View_Vector", new Vector3(30, 0, 0), MathHelper.PiOver2);
            // A point 30 ahead maps to +30 on Z, so in front means positive Z; a point behind must
            // land well below zero.
            Assert.Equal(30, ahead.Z, 3);
            Assert.Equal(0, ahead.X, 3);
            Assert.True(behind.Z < -10);
            Assert.Equal(30, turned.Z, 3);
        }
    }
}
