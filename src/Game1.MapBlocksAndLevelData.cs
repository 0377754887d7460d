/*
 * Reads, writes and draws a tile map held in Map_Data, a 2-D array of 64-bit cells indexed [x, y],
 * one cell per 64-pixel block. Bits 0-23 hold the layer 1, 0 and 2 tile images, bits 24-31 the
 * pickup, bits 32-39 a switch value, bits 40-47 and 48-55 the Sy and Sx bytes, and bits 56-63 the
 * NG byte. The pixel-coordinate helpers divide by 64 to find the cell and return 0, or write
 * nothing, for blocks past the map edges, while each Get/Set pair rewrites one byte and keeps the
 * others. Collision tests pair the layer-1 byte with per-pixel colours from Block_ColorData, and
 * the electric-beam routines use that test to decide how far to write beam images into layer 2.
 * Level files are raw dumps of the array, and the draw helpers cut 64-pixel cells from 16-column
 * atlases, animated by G_Frame_Counter.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Blaster
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Extends a beam from block (x, y) downwards by writing image 240 into layer 2 of up to 10
        /// blocks below it, or clears those blocks to 0 when the switch is off. It stops at the
        /// first block whose layer-1 tile is solid at the probe point.
        /// </summary>
        private void Block_CreateRemove_Electric_DOWN(int Block_Location_x, int Block_Location_y, int Block_Sw_Value)
        {
            int Solid_Tile = 0;
            // A switch value of 7 means a timed beam: it is turned into 1 (on) or 0 (off) from the
            // frame counter before the walk starts.
            if (Block_Sw_Value == 7)
            {
                // Frame counter / 5 gives 30 phases of 5 frames each, so the beam is on for 17
                // phases (85 frames) and off for 13 (65 frames). Each column adds 3 phases, so
                // neighbouring beams are 15 frames out of step; for example, counter 100 at x = 2
                // gives (20 + 6) % 30 = 26, so the beam is off.
                if ((this.G_Frame_Counter / 5 + Block_Location_x * 3) % 30 < 17)
                {
                    Block_Sw_Value = 1;
                }
                else
                {
                    Block_Sw_Value = 0;
                }
            }
            // Step 0 is the block next to the emitter, never the emitter itself. A block off the
            // map reads as empty and Set_A_Block ignores it, so the loop then runs all 10 steps
            // and writes nothing.
            for (int Step = 0; Step < 10; Step++)
            {
                // The probe is the centre of the block's top edge, so a tile counts as a stop only
                // if its atlas pixel there is not black. Any other layer-2 image on the path is
                // overwritten.
                Solid_Tile = this.Check_Map_Value_Layer_1(Block_Location_x * 64 + 32, (Block_Location_y + 1 + Step) * 64);
                if (Solid_Tile != 0)
                {
                    return;
                }
                // Any nonzero value other than 7, not only 1, counts as on.
                if (Block_Sw_Value != 0)
                {
                    this.Set_A_Block(Block_Location_x, Block_Location_y + 1 + Step, 2, 240);
                }
                else
                {
                    this.Set_A_Block(Block_Location_x, Block_Location_y + 1 + Step, 2, 0);
                }
            }
        }

        /// <summary>
        /// Mirror of the downward beam: it walks upwards from the block above the emitter. Each
        /// probe sits at the centre of the top edge of the block being tested, not the edge facing
        /// the emitter.
        /// </summary>
        private void Block_CreateRemove_Electric_UP(int Block_Location_x, int Block_Location_y, int Block_Sw_Value)
        {
            int Solid_Tile = 0;
            if (Block_Sw_Value == 7)
            {
                if ((this.G_Frame_Counter / 5 + Block_Location_x * 3) % 30 < 17)
                {
                    Block_Sw_Value = 1;
                }
                else
                {
                    Block_Sw_Value = 0;
                }
            }
            for (int Step = 0; Step < 10; Step++)
            {
                Solid_Tile = this.Check_Map_Value_Layer_1(Block_Location_x * 64 + 32, (Block_Location_y - 1 - Step) * 64);
                if (Solid_Tile != 0)
                {
                    return;
                }
                if (Block_Sw_Value != 0)
                {
                    this.Set_A_Block(Block_Location_x, Block_Location_y - 1 - Step, 2, 240);
                }
                else
                {
                    this.Set_A_Block(Block_Location_x, Block_Location_y - 1 - Step, 2, 0);
                }
            }
        }

        /// <summary>
        /// Horizontal beam to the right. It probes the middle of each block's left edge and writes
        /// image 241, the horizontal beam, instead of 240.
        /// </summary>
        private void Block_CreateRemove_Electric_RIGHT(int Block_Location_x, int Block_Location_y, int Block_Sw_Value)
        {
            int Solid_Tile = 0;
            if (Block_Sw_Value == 7)
            {
                if ((this.G_Frame_Counter / 5 + Block_Location_x * 3) % 30 < 17)
                {
                    Block_Sw_Value = 1;
                }
                else
                {
                    Block_Sw_Value = 0;
                }
            }
            for (int Step = 0; Step < 10; Step++)
            {
                Solid_Tile = this.Check_Map_Value_Layer_1((Block_Location_x + 1 + Step) * 64, Block_Location_y * 64 + 32);
                if (Solid_Tile != 0)
                {
                    return;
                }
                if (Block_Sw_Value != 0)
                {
                    this.Set_A_Block(Block_Location_x + 1 + Step, Block_Location_y, 2, 241);
                }
                else
                {
                    this.Set_A_Block(Block_Location_x + 1 + Step, Block_Location_y, 2, 0);
                }
            }
        }

        /// <summary>
        /// Horizontal beam to the left, probing the middle of the left edge of each block it
        /// reaches and writing image 241 or 0 into layer 2.
        /// </summary>
        private void Block_CreateRemove_Electric_LEFT(int Block_Location_x, int Block_Location_y, int Block_Sw_Value)
        {
            int Solid_Tile = 0;
            if (Block_Sw_Value == 7)
            {
                if ((this.G_Frame_Counter / 5 + Block_Location_x * 3) % 30 < 17)
                {
                    Block_Sw_Value = 1;
                }
                else
                {
                    Block_Sw_Value = 0;
                }
            }
            for (int Step = 0; Step < 10; Step++)
            {
                Solid_Tile = this.Check_Map_Value_Layer_1((Block_Location_x - 1 - Step) * 64, Block_Location_y * 64 + 32);
                if (Solid_Tile != 0)
                {
                    return;
                }
                if (Block_Sw_Value != 0)
                {
                    this.Set_A_Block(Block_Location_x - 1 - Step, Block_Location_y, 2, 241);
                }
                else
                {
                    this.Set_A_Block(Block_Location_x - 1 - Step, Block_Location_y, 2, 0);
                }
            }
        }

        /// <summary>
        /// Draws one tile scaled to a ScaleSize-pixel square. The tile index picks a 64-pixel cell
        /// in a 16-column atlas: for example, 37 gives column 5 and row 2, so the source is (320,
        /// 128). Each call opens and closes its own sprite batch, so tiles appear in call order.
        /// </summary>
        private void Draw_A_Block_Mini(int Image, int Screen_X, int Screen_Y, Color Block_Color, int LayerSetToUse, int ScaleSize)
        {
            int Sheet_Column = Image % 16;
            int Sheet_Row = Image / 16;
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            // Layer sets are 10 texture slots apart, and the graphics set picks the slot within
            // them, starting at texture 40.
            this.spriteBatch.Draw(this.Textures[40 + this.G_GraphicsSet_InUse + LayerSetToUse * 10], new Rectangle(Screen_X, Screen_Y, ScaleSize, ScaleSize), new Rectangle(Sheet_Column * 64, Sheet_Row * 64, 64, 64), Block_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Same lookup as Draw_A_Block_Mini, at full 64-pixel size.
        /// </summary>
        private void Draw_A_Block(int Image, int Screen_X, int Screen_Y, Color Block_Color, int LayerSetToUse)
        {
            int Sheet_Column = Image % 16;
            int Sheet_Row = Image / 16;
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            this.spriteBatch.Draw(this.Textures[40 + this.G_GraphicsSet_InUse + LayerSetToUse * 10], new Rectangle(Screen_X, Screen_Y, 64, 64), new Rectangle(Sheet_Column * 64, Sheet_Row * 64, 64, 64), Block_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Passes a switch value of 0, so a 242 tile drawn through this overload shows its off
        /// frames.
        /// </summary>
        private void Draw_Animated_Block(int Image, int Screen_X, int Screen_Y, Color Block_Color, int Bx, int By)
        {
            this.Draw_Animated_Block(Image, Screen_X, Screen_Y, Block_Color, Bx, By, 0);
        }

        private void Draw_Animated_Block(int Image, int Screen_X, int Screen_Y, Color Block_Color, int Bx, int By, int Block_Sw_Value)
        {
            // Tiles below 96 step through 16 frames, one every 6 frames. Adding By puts each row
            // of blocks on a different frame. The offset is added to the index, so a base image
            // not in column 0 runs into the next atlas row; for example, 16 with an offset of 3
            // gives 19, which is row 1, column 3.
            if (Image < 96)
            {
                Image += (this.G_Frame_Counter / 6 + By) % 16;
            }
            int Sheet_Column = Image % 16;
            int Sheet_Row = Image / 16;
            // For tiles 128 and 129, the cell's Sx byte is the frame number, and drawing changes
            // it. Calling this more than once per frame for the same block moves the animation
            // faster.
            if (Image == 128 || Image == 129)
            {
                Vector2 blockSxSy = this.GetBlock_SxSy(Bx * 64, By * 64);
                float Player_Distance = (new Vector2(this.Player_X, this.Player_Y) - new Vector2(Bx * 64 + 32, By * 64 + 32)).Length();
                // Within 64 pixels of the block centre, Sx rises by 1 on each drawn frame of every
                // other 15-frame window, up to 16. Farther away it falls the same way, down to 0.
                if (Player_Distance < 64f)
                {
                    if (this.G_Frame_Counter / 15 % 2 == 0)
                    {
                        blockSxSy.X += 1f;
                    }
                    if (blockSxSy.X > 16f)
                    {
                        blockSxSy.X = 16f;
                    }
                }
                else
                {
                    if (this.G_Frame_Counter / 15 % 2 == 0)
                    {
                        blockSxSy.X -= 1f;
                    }
                    if (blockSxSy.X < 0f)
                    {
                        blockSxSy.X = 0f;
                    }
                }
                // The new frame is written back into the map, so its state outlives this call and
                // is kept by SetBlock_SxSy alongside the other bytes.
                this.SetBlock_SxSy(Bx * 64, By * 64, blockSxSy);
                Sheet_Column = (int)blockSxSy.X;
                Sheet_Row = 0;
                // Tile 128 uses atlas row 1 and tile 129 uses row 0.
                if (Image == 128)
                {
                    Sheet_Row = 1;
                }
            }
            // Tile 136 loops over columns 0-6 of row 4, changing every 8 frames.
            if (Image == 136)
            {
                Image = this.G_Frame_Counter / 8 % 7;
                Sheet_Column = Image;
                Sheet_Row = 4;
            }
            // Tile 242 uses row 12. When the switch is on it cycles columns 0-3 every 10 frames;
            // when off it cycles columns 4-15 every 6 frames.
            if (Image == 242)
            {
                if (Block_Sw_Value != 0)
                {
                    Image = (this.G_Frame_Counter / 10 % 4);
                }
                else
                {
                    Image = (this.G_Frame_Counter / 6 % 12 + 4);
                }
                Sheet_Column = Image % 16;
                Sheet_Row = 12;
            }
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            // Every animated tile comes from texture 73 plus the graphics-set offset, whatever
            // layer it sits on.
            this.spriteBatch.Draw(this.Textures[73 + this.G_GraphicsSet_InUse], new Rectangle(Screen_X, Screen_Y, 64, 64), new Rectangle(Sheet_Column * 64, Sheet_Row * 64, 64, 64), Block_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Draws a pickup from texture 70, animated and bobbing. The animation checks run in order
        /// on the original index, and at most one of them matches.
        /// </summary>
        private void Draw_A_PickUp(int Image, int Screen_X, int Screen_Y, Color Block_Color, int LayerSetToUse)
        {
            // Image 1 is replaced outright by a frame from 0 to 15, that is row 0, changing every
            // 6 frames.
            if (Image == 1)
            {
                Image = this.G_Frame_Counter / 6 % 16;
            }
            // The row-start images 16, 32, 48, 64, 96, 112 and 128 add a 0-15 offset every 8
            // frames and stay in their own row. Other indices, such as 80, are drawn still.
            if (Image == 16)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 32)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 48)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 64)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 96)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 112)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            if (Image == 128)
            {
                Image += this.G_Frame_Counter / 8 % 16;
            }
            // G_Frame_Counter * 6 degrees repeats every 60 frames, so the sprite bobs between 8
            // and 0 pixels above Screen_Y. The cast truncates toward zero.
            Screen_Y = Screen_Y - 4 + (int)(4.0 * Math.Sin(MathHelper.ToRadians(this.G_Frame_Counter * 6)));
            int Sheet_Column = Image % 16;
            int Sheet_Row = Image / 16;
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            this.spriteBatch.Draw(this.Textures[70], new Rectangle(Screen_X, Screen_Y, 64, 64), new Rectangle(Sheet_Column * 64, Sheet_Row * 64, 64, 64), Block_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Writes ClearValue into every cell of the 399 x 239 area, including the switch, Sx, Sy
        /// and NG bytes.
        /// </summary>
        public bool Clear_LevelData(long ClearValue)
        {
            for (int i = 0; i < 239; i++)
            {
                for (int j = 0; j < 399; j++)
                {
                    this.Map_Data[j, i] = ClearValue;
                }
            }
            return true;
        }

        /// <summary>
        /// Zeroes only the NG byte of each cell. Passing j * 64 and i * 64 maps straight back to
        /// block (j, i) inside SetBlock_NG.
        /// </summary>
        public bool Clear_ALL_NG_Values()
        {
            for (int i = 0; i < 239; i++)
            {
                for (int j = 0; j < 399; j++)
                {
                    this.SetBlock_NG(j * 64, i * 64, 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Loads a level as 239 rows of 399 little-endian Int64 values (762,888 bytes), row by row,
        /// which matches the order Save_LevelData writes. It also records the bounds of the used
        /// area. It returns false on any exception.
        /// </summary>
        public bool Load_LevelData(string LevelName)
        {
            try
            {
                string path = Path.Combine("Content", "LevelData", LevelName + ".map");
                FileStream input = new FileStream(path, FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(input);
                try
                {
                    long Cell_Value = 0L;
                    // The bounds are reset before reading. If no cell qualifies, Mins stays at 999
                    // and Maxs at 0.
                    this.Map_Area_Maxs = new Vector2(0f, 0f);
                    this.Map_Area_Mins = new Vector2(999f, 999f);
                    for (int i = 0; i < 239; i++)
                    {
                        for (int j = 0; j < 399; j++)
                        {
                            // A file shorter than the grid throws here. Rows already read then
                            // stay in Map_Data, and the method returns false.
                            Cell_Value = binaryReader.ReadInt64();
                            this.Map_Data[j, i] = Cell_Value;
                            // Only cells with a nonzero tile in bits 0-23 (layers 1, 0 and 2)
                            // count toward the bounds, and rows 0-2 are left out. Pickups and the
                            // high-half bytes never widen the area.
                            if ((Cell_Value & 16777215L) != 0L & i > 2)
                            {
                                if (j < this.Map_Area_Mins.X)
                                {
                                    this.Map_Area_Mins.X = j;
                                }
                                if (j > this.Map_Area_Maxs.X)
                                {
                                    this.Map_Area_Maxs.X = j;
                                }
                                if (i < this.Map_Area_Mins.Y)
                                {
                                    this.Map_Area_Mins.Y = i;
                                }
                                if (i > this.Map_Area_Maxs.Y)
                                {
                                    this.Map_Area_Maxs.Y = i;
                                }
                            }
                        }
                    }
                    binaryReader.Close();
                }
                finally
                {
                    if (binaryReader != null)
                    {
                        ((IDisposable)binaryReader).Dispose();
                    }
                }
                input.Close();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Any I/O or format error becomes a false result. The message is read but not
                // used.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes every cell, switch and state bytes included, in the same row-major order that
        /// Load_LevelData reads.
        /// </summary>
        public bool Save_LevelData(string LevelName)
        {
            try
            {
                string path = Path.Combine("Content", "LevelData", LevelName + ".map");
                // FileMode.Create replaces an existing file of the same name.
                FileStream output = new FileStream(path, FileMode.Create);
                BinaryWriter binaryWriter = new BinaryWriter(output);
                try
                {
                    int Cells_Written = 0;
                    long value = 0L;
                    for (int i = 0; i < 239; i++)
                    {
                        for (int j = 0; j < 399; j++)
                        {
                            value = this.Map_Data[j, i];
                            binaryWriter.Write(value);
                            Cells_Written++;
                        }
                    }
                    binaryWriter.Close();
                }
                finally
                {
                    if (binaryWriter != null)
                    {
                        ((IDisposable)binaryWriter).Dispose();
                    }
                }
                output.Close();
            }
            catch (Exception ex)
            {
                // The caller is told that the save failed.
                string message = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the integer position to a Vector2 and draws with TextFont_3.
        /// </summary>
        private void Print(int Scr_X, int Scr_Y, string Text, Color Text_Color)
        {
            this.Print(new Vector2(Scr_X, Scr_Y), Text, Text_Color);
        }

        private void Print(Vector2 Scr_XY, string Text, Color Text_Color)
        {
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            this.spriteBatch.DrawString(this.TextFont_3, Text, Scr_XY, Text_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Draws a black copy one pixel down and right before the coloured text. This order leaves
        /// the shadow behind the text.
        /// </summary>
        private void Print_Small(Vector2 Scr_XY, string Text, Color Text_Color)
        {
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null);
            this.spriteBatch.DrawString(this.TextFont_1, Text, Scr_XY + new Vector2(1f, 1f), Color.Black);
            this.spriteBatch.DrawString(this.TextFont_1, Text, Scr_XY, Text_Color);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Tests 72 points, two for each 10-degree step, and returns 1 at the first one that
        /// Check_Map_Collision finds solid. It returns 0 if none is solid.
        /// </summary>
        private int Check_Map_Collision_RadiusArea(Vector2 Check_px_py, float RadiusToCheck)
        {
            for (int Angle = 0; Angle < 360; Angle += 10)
            {
                if (this.Check_Map_Collision(Check_px_py + new Vector2((float)Math.Sin(MathHelper.ToRadians(Angle) * RadiusToCheck / 2f), (float)Math.Cos(MathHelper.ToRadians(Angle) * RadiusToCheck / 2f))) != 0)
                {
                    return 1;
                }
                if (this.Check_Map_Collision(Check_px_py + new Vector2((float)Math.Sin(MathHelper.ToRadians(Angle) * RadiusToCheck), (float)Math.Cos(MathHelper.ToRadians(Angle) * RadiusToCheck))) != 0)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same probing with 1-degree steps (720 points), but it matches one tile index exactly.
        /// Since empty and off-map points read as 0, an ImageToTest of 0 returns 1 as soon as any
        /// probe lands on a clear pixel.
        /// </summary>
        private int Check_Map_Collision_RadiusArea(Vector2 Check_px_py, float RadiusToCheck, int ImageToTest)
        {
            for (int Angle = 0; Angle < 360; Angle++)
            {
                if (this.Check_Map_Collision(Check_px_py + new Vector2((float)Math.Sin(MathHelper.ToRadians(Angle) * RadiusToCheck / 2f), (float)Math.Cos(MathHelper.ToRadians(Angle) * RadiusToCheck / 2f))) == ImageToTest)
                {
                    return 1;
                }
                if (this.Check_Map_Collision(Check_px_py + new Vector2((float)Math.Sin(MathHelper.ToRadians(Angle) * RadiusToCheck), (float)Math.Cos(MathHelper.ToRadians(Angle) * RadiusToCheck))) == ImageToTest)
                {
                    return 1;
                }
            }
            return 0;
        }

        private int Check_Map_Collision(Vector2 Check_px_py)
        {
            return this.Check_Map_Collision((int)Check_px_py.X, (int)Check_px_py.Y);
        }

        /// <summary>
        /// The casts truncate toward zero, so coordinates from -0.99 to 0 all become pixel 0.
        /// </summary>
        private int Check_Map_Collision(float Check_px, float Check_py)
        {
            return this.Check_Map_Collision((int)Check_px, (int)Check_py);
        }

        /// <summary>
        /// Returns the layer-1 tile index when the pixel under (x, y) is solid, and 0 otherwise.
        /// Solid means the tile's atlas pixel has a nonzero R+G+B sum in Block_ColorData; black
        /// pixels pass through whatever their alpha is.
        /// </summary>
        public int Check_Map_Collision(int Check_px, int Check_py)
        {
            int Color_Sum = 0;
            // Integer division truncates toward zero, so pixels -63 to -1 fall in block 0 rather
            // than being rejected by the next test.
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return 0;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return 0;
            }
            // The mask keeps the low byte, the layer-1 tile index, from 0 to 255, whatever the
            // pickup byte (bits 24-31) and the NG byte hold.
            int Tile_Image = (int)(this.Map_Data[Block_x, Block_y] & 255L);
            if (Tile_Image == 0)
            {
                return 0;
            }
            // Tiles 160-163 and 172-175 stop blocking once the cell's Sy byte reaches 120.
            // Check_Map_Value_Layer_1 has no such exception.
            if (Tile_Image >= 160 & Tile_Image <= 163)
            {
                Vector2 blockSxSy = this.GetBlock_SxSy(Block_x * 64, Block_y * 64);
                if (blockSxSy.Y >= 120f)
                {
                    return 0;
                }
            }
            if (Tile_Image >= 172 & Tile_Image <= 175)
            {
                Vector2 blockSxSy2 = this.GetBlock_SxSy(Block_x * 64, Block_y * 64);
                if (blockSxSy2.Y >= 120f)
                {
                    return 0;
                }
            }
            // Example: tile 37 with an in-block offset of (10, 20) reads atlas pixel (5 * 64 + 10,
            // 2 * 64 + 20) = (330, 148).
            int Pixel_x = Check_px % 64;
            int Pixel_y = Check_py % 64;
            int Atlas_x = Tile_Image % 16 * 64 + Pixel_x;
            int Atlas_y = Tile_Image / 16 * 64 + Pixel_y;
            // A negative pixel coordinate leaves a negative remainder. For a tile in atlas column
            // 0, pixel -10 gives Atlas_x = -10 and is caught here; in other columns it reads the
            // neighbouring atlas cell.
            if (Atlas_x < 0 | Atlas_y < 0)
            {
                return 0;
            }
            Color color = this.Block_ColorData[Atlas_x, Atlas_y];
            Color_Sum = color.R + color.G + color.B;
            if (Color_Sum > 0)
            {
                return Tile_Image;
            }
            return 0;
        }

        /// <summary>
        /// Same pixel test as Check_Map_Collision, but without the Sy exception for tiles 160-163
        /// and 172-175. This is why beams stop at those tiles even when the player's collision test
        /// treats them as open.
        /// </summary>
        private int Check_Map_Value_Layer_1(int Check_px, int Check_py)
        {
            int Color_Sum = 0;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return 0;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return 0;
            }
            int Tile_Image = (int)(this.Map_Data[Block_x, Block_y] & 255L);
            if (Tile_Image == 0)
            {
                return 0;
            }
            // The mask above already keeps Tile_Image below 256, so this test can never pass.
            if (Tile_Image >= 256)
            {
                return 0;
            }
            int Pixel_x = Check_px % 64;
            int Pixel_y = Check_py % 64;
            int Atlas_x = Tile_Image % 16 * 64 + Pixel_x;
            int Atlas_y = Tile_Image / 16 * 64 + Pixel_y;
            if (Atlas_x < 0 | Atlas_y < 0)
            {
                return 0;
            }
            Color color = this.Block_ColorData[Atlas_x, Atlas_y];
            Color_Sum = color.R + color.G + color.B;
            if (Color_Sum > 0)
            {
                return Tile_Image;
            }
            return 0;
        }

        /// <summary>
        /// Truncates the float pixel position toward zero and hands it to the integer overload.
        /// </summary>
        private int Check_PickUp_Collision(float Check_px, float Check_py)
        {
            return this.Check_PickUp_Collision((int)Check_px, (int)Check_py);
        }

        /// <summary>
        /// Collects the pickup in the block under (x, y): it removes it from the map, applies its
        /// effect, plays the collect sound and returns its index. It returns 0 and changes nothing
        /// when there is no pickup.
        /// </summary>
        private int Check_PickUp_Collision(int Check_px, int Check_py)
        {
            int PickUp_Image = 0;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return 0;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return 0;
            }
            long mapLayerValue;
            long Cell_Value = mapLayerValue = this.Map_Data[Block_x, Block_y];
            // The pickup is bits 24-31. The shift is arithmetic, so the & 255 is needed to drop
            // the higher bytes.
            PickUp_Image = (int)(mapLayerValue >> 24);
            PickUp_Image &= 255;
            if (PickUp_Image == 0)
            {
                return 0;
            }
            // The mask keeps only bits 0-23. Besides removing the pickup, it zeroes the switch,
            // Sx, Sy and NG bytes of the cell.
            Cell_Value &= 16777215L;
            this.Map_Data[Block_x, Block_y] = Cell_Value;
            // Fuel is set straight to full (1) rather than added to.
            if (PickUp_Image == 1)
            {
                this.Player_Fuel = 1f;
                if (this.Player_Fuel > 1f)
                {
                    this.Player_Fuel = 1f;
                }
            }
            // Health rises by 35 and is capped at 100; for example, 80 becomes 115 and then 100.
            if (PickUp_Image == 16)
            {
                this.Player_Health += 35f;
                if (this.Player_Health > 100f)
                {
                    this.Player_Health = 100f;
                }
            }
            // Ammo goes up by 50, capped at 100, and the primary weapon becomes 2.
            if (PickUp_Image == 64)
            {
                this.Player_Weapon_Ammo_Rifle += 50f;
                if (this.Player_Weapon_Ammo_Rifle > 100f)
                {
                    this.Player_Weapon_Ammo_Rifle = 100f;
                }
                this.Player_Weapon_Primary = 2;
            }
            // Indices 80, 81 and 82 each add 30 ammo, capped at 100, and select primary weapon 1
            // with bullet types 1, 2 and 3. Only 81 and 82 also add 50 to the score.
            if (PickUp_Image == 80)
            {
                this.Player_Weapon_Ammo_Rifle += 30f;
                if (this.Player_Weapon_Ammo_Rifle > 100f)
                {
                    this.Player_Weapon_Ammo_Rifle = 100f;
                }
                this.Player_Weapon_Primary = 1;
                this.Player_Weapon_BulletType = 1;
            }
            if (PickUp_Image == 81)
            {
                this.Player_Score_Gained += 50;
                this.Player_Weapon_Ammo_Rifle += 30f;
                if (this.Player_Weapon_Ammo_Rifle > 100f)
                {
                    this.Player_Weapon_Ammo_Rifle = 100f;
                }
                this.Player_Weapon_Primary = 1;
                this.Player_Weapon_BulletType = 2;
            }
            if (PickUp_Image == 82)
            {
                this.Player_Score_Gained += 50;
                this.Player_Weapon_Ammo_Rifle += 30f;
                if (this.Player_Weapon_Ammo_Rifle > 100f)
                {
                    this.Player_Weapon_Ammo_Rifle = 100f;
                }
                this.Player_Weapon_Primary = 1;
                this.Player_Weapon_BulletType = 3;
            }
            // Counts a collected DNA pickup and restores health and shield to 100. Other nonzero
            // indices, such as the crystal image 112, change no state here, but they are still
            // removed and returned.
            if (PickUp_Image == 128)
            {
                this.G_Total_Pickups_DNA++;
                this.Player_Health = 100f;
                this.Player_Shield = 100f;
                if (this.Player_Shield > 100f)
                {
                    this.Player_Shield = 100f;
                }
            }
            // The sound plays for every pickup collected, including those with no effect in this
            // method.
            this.GameAudio.Play(Audio.GAME_COLLECT_1);
            return PickUp_Image;
        }

        /// <summary>
        /// Resets the four pickup counters and counts the crystals (112) and DNA (128) now on the
        /// map. Collected pickups are already erased from Map_Data, so this gives the level's start
        /// totals only before play begins.
        /// </summary>
        private void Level_Count_Total_Pickups()
        {
            this.G_Total_Pickups_Crystals_StartAmount = 0;
            this.G_Total_Pickups_DNA_StartAmount = 0;
            this.G_Total_Pickups_Crystals = 0;
            this.G_Total_Pickups_DNA = 0;
            int PickUp_Image = 0;
            long Cell_Value = 0L;
            for (int i = 0; i < MAP_HEIGHT; i++)
            {
                for (int j = 0; j < MAP_WIDTH; j++)
                {
                    Cell_Value = this.Map_Data[j, i];
                    PickUp_Image = (int)(Cell_Value >> 24);
                    PickUp_Image &= 255;
                    if (PickUp_Image == 112)
                    {
                        this.G_Total_Pickups_Crystals_StartAmount++;
                    }
                    if (PickUp_Image == 128)
                    {
                        this.G_Total_Pickups_DNA_StartAmount++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes Sx into bits 48-55 and Sy into bits 40-47 of the block under (x, y). The low
        /// half, the switch byte and the NG byte are kept.
        /// </summary>
        public void SetBlock_SxSy(int Check_px, int Check_py, Vector2 SxSy)
        {
            long mapLayerValue = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return;
            }
            mapLayerValue = this.Map_Data[Block_x, Block_y];
            // The cell is split into unsigned halves so that the low half is zero-extended when
            // the two are joined again.
            uint Low_Half = (uint)mapLayerValue;
            uint High_Half = (uint)(mapLayerValue >> 32);
            // The mask is 0xFF0000FF: it clears the old Sx and Sy bytes and keeps NG and the
            // switch value.
            High_Half = (uint)((long)High_Half & 4278190335L);
            // The floats are truncated and added in, so only values from 0 to 255 fit their own
            // byte and come back unchanged through GetBlock_SxSy.
            High_Half += (uint)SxSy.X << 16;
            High_Half += (uint)SxSy.Y << 8;
            // The high half is widened through ulong, so bit 31 becomes bit 63 with no sign
            // extension before the shift.
            mapLayerValue = (long)((ulong)High_Half);
            mapLayerValue <<= 32;
            mapLayerValue += (long)((ulong)Low_Half);
            this.Map_Data[Block_x, Block_y] = mapLayerValue;
        }

        public Vector2 GetBlock_SxSy(float Check_px, float Check_py)
        {
            return this.GetBlock_SxSy((int)Check_px, (int)Check_py);
        }

        /// <summary>
        /// Returns Sx (bits 48-55) and Sy (bits 40-47) of the block under (x, y), each from 0 to
        /// 255, or (0, 0) off the map.
        /// </summary>
        public Vector2 GetBlock_SxSy(int Check_px, int Check_py)
        {
            long Cell_Value = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return new Vector2(0f, 0f);
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return new Vector2(0f, 0f);
            }
            Cell_Value = this.Map_Data[Block_x, Block_y];
            Cell_Value >>= 32;
            return new Vector2(0f, 0f)
            {
                X = (float)((Cell_Value & 16711680L) >> 16),
                Y = (float)((Cell_Value & 65280L) >> 8)
            };
        }

        public int GetBlock_Sw(float Check_px, float Check_py)
        {
            return this.GetBlock_Sw((int)Check_px, (int)Check_py);
        }

        /// <summary>
        /// Returns the switch byte, bits 32-39, from 0 to 255, or 0 off the map.
        /// </summary>
        public int GetBlock_Sw(int Check_px, int Check_py)
        {
            long Cell_Value = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return 0;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return 0;
            }
            Cell_Value = this.Map_Data[Block_x, Block_y];
            Cell_Value >>= 32;
            return (int)(Cell_Value & 255L);
        }

        public void SetBlock_Sw(float Check_px, float Check_py, int Sw_Value)
        {
            this.SetBlock_Sw((int)Check_px, (int)Check_py, Sw_Value);
        }

        /// <summary>
        /// Replaces the switch byte and keeps the other seven bytes of the cell.
        /// </summary>
        public void SetBlock_Sw(int Check_px, int Check_py, int Sw_Value)
        {
            long mapLayerValue = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return;
            }
            mapLayerValue = this.Map_Data[Block_x, Block_y];
            uint Low_Half = (uint)mapLayerValue;
            uint High_Half = (uint)(mapLayerValue >> 32);
            // The mask is 0xFFFFFF00: it clears only the old switch byte before the new value is
            // added.
            High_Half = (uint)((long)High_Half & 4294967040L);
            High_Half += (uint)Sw_Value;
            mapLayerValue = (long)((ulong)High_Half);
            mapLayerValue <<= 32;
            mapLayerValue += (long)((ulong)Low_Half);
            this.Map_Data[Block_x, Block_y] = mapLayerValue;
        }

        /// <summary>
        /// Reads the NG byte of the block under (x, y), or 0 off the map.
        /// </summary>
        public int GetBlock_NG(int Check_px, int Check_py)
        {
            long Cell_Value = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return 0;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return 0;
            }
            Cell_Value = this.Map_Data[Block_x, Block_y];
            Cell_Value >>= 32;
            // The mask selects bits 56-63 of the cell, shifted down to 0-255.
            return (int)((Cell_Value & 4278190080L) >> 24);
        }

        /// <summary>
        /// Replaces the NG byte, bits 56-63, and keeps the switch, Sx and Sy bytes and the whole
        /// low half.
        /// </summary>
        public void SetBlock_NG(int Check_px, int Check_py, int NG_Value)
        {
            long mapLayerValue = 0L;
            int Block_x = Check_px / 64;
            int Block_y = Check_py / 64;
            if (Block_x < 0 | Block_y < 0)
            {
                return;
            }
            if (Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT)
            {
                return;
            }
            mapLayerValue = this.Map_Data[Block_x, Block_y];
            uint Low_Half = (uint)mapLayerValue;
            uint High_Half = (uint)(mapLayerValue >> 32);
            // The mask 0x00FFFFFF keeps the switch, Sy and Sx bytes and clears the old NG byte.
            High_Half = (uint)((long)High_Half & 16777215L);
            High_Half += (uint)(NG_Value << 24);
            mapLayerValue = (long)((ulong)High_Half);
            mapLayerValue <<= 32;
            mapLayerValue += (long)((ulong)Low_Half);
            this.Map_Data[Block_x, Block_y] = mapLayerValue;
        }

        /// <summary>
        /// Reads one layer's byte of a cell, in block coordinates: layer 1 in bits 0-7, layer 0 in
        /// bits 8-15, layer 2 in bits 16-23 and layer 3, the pickups, in bits 24-31, as
        /// Paste_A_Block lays them out. Outside the map it gives 0.
        /// </summary>
        public int Get_A_Block(int Block_x, int Block_y, int Layer)
        {
            if (Block_x < 0 | Block_y < 0 | Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT) return 0;
            return (int)((this.Map_Data[Block_x, Block_y] >> Block_Layer_Shift(Layer)) & 255L);
        }

        /// <summary>
        /// Writes one layer's byte, in block coordinates. Blocks off the map are ignored, and only
        /// the low 8 bits of Image are stored, so 256 writes 0.
        /// </summary>
        public void Set_A_Block(int Block_x, int Block_y, int Layer, int Image)
        {
            if (Block_x < 0 | Block_y < 0 | Block_x >= MAP_WIDTH | Block_y >= MAP_HEIGHT) return;
            int shift = Block_Layer_Shift(Layer);
            // Example: layer 2 with image 240 uses shift 16; it clears bits 16-23 and ORs in
            // 0xF00000, leaving every other byte unchanged.
            this.Map_Data[Block_x, Block_y] = (this.Map_Data[Block_x, Block_y] & ~(255L << shift)) | ((long)(Image & 255) << shift);
        }

        /// <summary>
        /// Layers 0 and 1 swap their bytes, so layer 1 sits in the low byte that the collision
        /// tests read. Layers 2 and 3 map to shifts 16 and 24; a layer of 4 or more would reach the
        /// high-half bytes.
        /// </summary>
        private int Block_Layer_Shift(int Layer)
        {
            if (Layer == 0) return 8;
            if (Layer == 1) return 0;
            return Layer * 8;
        }

        /// <summary>
        /// Returns the first slot whose Image is 0. When every slot is in use it also returns 0, so
        /// a caller cannot tell a full table from a free slot 0 and will reuse slot 0.
        /// </summary>
        private int Find_Baddie_Space()
        {
            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                if (this.Baddie_Data[i].Image == 0)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives each slot a new Class_Baddies instead of editing the old one.
        /// </summary>
        private void Clear_ALL_Baddie_Data()
        {
            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                this.Baddie_Data[i] = new Class_Baddies();
            }
        }

        /// <summary>
        /// Resets only the first slot with Image above 0 whose Coords lie within 64 pixels of the
        /// given point. Any other baddie within that range is left in place.
        /// </summary>
        private void Clear_A_Single_Baddie_Data(Vector2 Baddie_Coords_To_Kill)
        {
            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                Vector2 coords = this.Baddie_Data[i].Coords;
                if (this.Baddie_Data[i].Image > 0)
                {
                    Vector2 vector = coords - Baddie_Coords_To_Kill;
                    if (vector.Length() < 64f)
                    {
                        this.Baddie_Data[i] = new Class_Baddies();
                        return;
                    }
                }
            }
        }
    }
}
