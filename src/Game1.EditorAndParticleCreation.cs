/*
 * Drives the level editor and spawns particles for the game. Each frame, Update_Editor_Input turns
 * keyboard and mouse state into editor fields: level number, game state, block image, layer,
 * group-grab rectangle, and the Sw, NG and SxSy values. It also moves the snapped map origin
 * G_Map_Draw_Start_X/Y. Draw_Editor, Draw_Editor_Mouse and Draw_Editor_HUD use that origin to map
 * screen pixels to 64-pixel tiles. The particle code keeps a fixed pool, Particle_Data, built by
 * Create_Particles_Setup; the spawning methods take a slot from Find_Particle_Space and fill in
 * type, image, position, countdown, size, velocity and alpha.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        /// <summary>
        /// Handles the editor's controls once per frame. It can return early while in the block
        /// selector, which skips every key check below that point. Some keys act on every frame
        /// they are held rather than once per press: P, L and Shift+S.
        /// </summary>
        private void Update_Editor_Input()
        {

            if (Check_Input_Clicked_Keyboard(Keys.OemOpenBrackets) == true )
            {
                Editor_LevelNumber--;
                // Level numbers run from 0 to 50 and wrap at both ends, so pressing [ at level 0
                // goes to 50.
                if (Editor_LevelNumber < 0)  Editor_LevelNumber = 50;
                Editor_Last_Command = "Change Level Down: " + Editor_LevelNumber;
            }

            if (Check_Input_Clicked_Keyboard(Keys.OemCloseBrackets) == true)
            {
                Editor_LevelNumber++;
                if (Editor_LevelNumber > 50) Editor_LevelNumber = 0;
                Editor_Last_Command = "Change Level Up: " + Editor_LevelNumber;
            }

            if(Game_State != GAME_STATE_EDITOR_SELECT_BLOCK)
            {

                // Pushing the mouse past a window edge scrolls the view by one 64-pixel tile per
                // frame. This is off in the block selector, where the mouse is used to pick from
                // the sheet.
                if (Mouse_Current.X < 0) Player_X = Player_X - 64;
                if (Mouse_Current.X > SCREEN_WIDTH_ACTUAL) Player_X = Player_X + 64;

                if (Mouse_Current.Y < 0) Player_Y = Player_Y - 64;
                if (Mouse_Current.Y > SCREEN_HEIGHT_ACTUAL) Player_Y = Player_Y + 64;

            }

            // The map origin sits 640 and 360 pixels left of and above the player, truncated to a
            // whole tile. For example, Player_X 1000 gives 360 / 64 = 5, so the origin is 5 * 64 =
            // 320.
            G_Map_Draw_Start_X = (int)(Player_X - 640) / 64;
            G_Map_Draw_Start_Y = (int)(Player_Y - 360) / 64;

            G_Map_Draw_Start_X = G_Map_Draw_Start_X * 64;
            G_Map_Draw_Start_Y = G_Map_Draw_Start_Y * 64;

            // Near the map's top-left the origin would be negative, so it is clamped to 0. The
            // view never starts before tile 0.
            if (G_Map_Draw_Start_X < 0) G_Map_Draw_Start_X = 0;
            if (G_Map_Draw_Start_Y < 0) G_Map_Draw_Start_Y = 0;

                if(Game_State == GAME_STATE_EDITOR_SELECT_BLOCK)
            {
                // In the selector, a click without G held takes the hovered block and returns to
                // the main editor. It sets Editor_Wait_Countdown to 10 and returns, so no other
                // input is read this frame.
                if(Keys_Current.IsKeyUp(Keys.G)&  Mouse_Current.LeftButton == ButtonState.Pressed)
                {
                    Game_State = GAME_STATE_EDITOR;
                    Editor_Wait_Countdown = 10;
                    return;
                }

                // With G held, two fresh clicks mark a rectangle on the selector sheet. The
                // Editor_GrabCoords_ClickCounter field remembers whether the next click is the
                // first corner or the second.
                if (Keys_Current.IsKeyDown(Keys.G) & Mouse_Current.LeftButton == ButtonState.Pressed & Mouse_Previous.LeftButton == ButtonState.Released)
                {
                    if (Editor_GrabCoords_ClickCounter == 0)
                    {
                        Editor_GrabCoords_ClickCounter = 1;
                        // Each selector cell is 32 screen pixels, so dividing by 32 gives the
                        // cell. The result stays a float (mouse 100 gives 3.125) and is truncated
                        // later when the group is drawn.
                        Editor_GrabCoords_TL = new Vector2(Mouse_Current.X, Mouse_Current.Y) / 32;
                        Editor_Last_Command = "Group Block Mode Top Left:";
                        return;
                    }
                    if (Editor_GrabCoords_ClickCounter == 1)
                    {
                        Editor_GrabCoords_ClickCounter = 0;
                        Editor_GrabCoords_BR = new Vector2(Mouse_Current.X, Mouse_Current.Y) / 32;
                        Editor_Last_Command = "Group Block Mode Bottom Right:";
                        Game_State = GAME_STATE_EDITOR;
                        Editor_Wait_Countdown = 10;
                        // Once the bottom-right corner is set, group mode turns on, so the main
                        // editor previews the whole rectangle under the cursor.
                        Editor_GrabCoords_Active = 1;
                        return;
                    }
                    return;
                }

            }

            // G pressed on its own, with no mouse button held, flips group mode. 1 - x swaps
            // between 0 and 1.
            if (Keys_Current.IsKeyDown(Keys.G) & Keys_Previous.IsKeyUp(Keys.G) & Mouse_Current.LeftButton == ButtonState.Released)
            {
                Editor_GrabCoords_Active = 1 - Editor_GrabCoords_Active;
                Editor_Last_Command = "Group Block Mode On/Off: " + Editor_GrabCoords_Active;
            }

            // F2 cycles main editor, then block selector, then baddie editor, then back. Every
            // press resets the block image to 1.
            if (Keys_Current.IsKeyDown(Keys.F2) & Keys_Previous.IsKeyUp(Keys.F2))
            {
                Editor_Block_Image = 1;

                if(Game_State == GAME_STATE_EDITOR)
                {
                    Game_State = GAME_STATE_EDITOR_SELECT_BLOCK;
                    Editor_Last_Command = "Block Selector";
                }

                else if (Game_State == GAME_STATE_EDITOR_SELECT_BLOCK)
                {
                    Game_State = GAME_STATE_EDITOR_BADDIES;
                    Editor_Last_Command = "Baddie Editor";
                }

                else if (Game_State == GAME_STATE_EDITOR_BADDIES)
                {
                    Game_State = GAME_STATE_EDITOR;
                    Editor_Last_Command = "Main Level Editor";
                }


            }

            if( Keys_Current.IsKeyDown(Keys.P))
            {
                // No edge check here, so holding P writes the start point on every frame the key
                // is down.
                Editor_Set_Player_Startpoint();
            }

            if (Keys_Current.IsKeyDown(Keys.D1) & Keys_Previous.IsKeyUp(Keys.D1))
            {
                Editor_Set_SxSyCoords();
            }

            if (Keys_Current.IsKeyDown(Keys.D2) & Keys_Previous.IsKeyUp(Keys.D2))
            {
                Editor_Sw_Value++;
                // Sw cycles 0 to 7 and then wraps back to 0.
                if (Editor_Sw_Value > 7) Editor_Sw_Value = 0;
                Editor_Last_Command = "Editor Sw Value: " + Editor_Sw_Value;
            }

            if (Keys_Current.IsKeyDown(Keys.D3) & Keys_Previous.IsKeyUp(Keys.D3))
            {
                // NG steps by 2 and wraps to 0 once it passes 10.
                Editor_NG_Value = Editor_NG_Value + 2;
                if (Editor_NG_Value > 10) Editor_NG_Value = 0;
                Editor_Last_Command = "Editor NG Value: " + Editor_NG_Value;
            }

            if (Keys_Current.IsKeyDown(Keys.D5) & Keys_Previous.IsKeyUp(Keys.D5))
            {
                Clear_ALL_NG_Values();
                Editor_Last_Command = "Darken ALL Block NG Values ";
            }


            if (Keys_Current.IsKeyDown(Keys.I) & Keys_Previous.IsKeyUp(Keys.I))
            {
                Editor_Get_SxSySwNG();
            }

            if (Keys_Current.IsKeyDown(Keys.N) & Keys_Previous.IsKeyUp(Keys.N))
            {
                Editor_Block_Layer++;
                // Four layers, 0 to 3. Layers 0 to 2 place blocks; layer 3 shows pickups in
                // Draw_Editor_Mouse and another texture in the selector.
                if (Editor_Block_Layer > 3) Editor_Block_Layer = 0;
                Editor_Last_Command = "Active Layer: " + Editor_Block_Layer;
            }

            if (Keys_Current.IsKeyDown(Keys.L))
            {
                // L is not edge-checked, so the level and baddie data are reloaded on every frame
                // it is held.
                Load_LevelData("Level"+Editor_LevelNumber);
                Load_BaddieData("Level" + Editor_LevelNumber);
                Editor_Last_Command = "Loaded Level Data Level " + Editor_LevelNumber;
            }

            if (Keys_Current.IsKeyDown(Keys.S) & Keys_Current.IsKeyDown(Keys.LeftShift))
            {
                // Both files are saved from the same name, for example "Level7". The bool &= does
                // not short-circuit, so baddie data is still saved when the level save fails.
                // "Saved" is shown only if both succeed.
                bool Saved = Save_LevelData("Level" + Editor_LevelNumber);
                Saved &= Save_BaddieData("Level" + Editor_LevelNumber);

                Editor_Last_Command = (Saved ? "Saved" : "Could not save") + " Level Data Level " + Editor_LevelNumber;
            }

            // Scrolling the wheel toward the user lowers ScrollWheelValue, which gives a positive
            // value here. For example, previous 240 and current 120 gives 4.8, which counts as a
            // step up. Changes of 25 units or less are ignored.
            float DMouseZValue = (Mouse_Previous.ScrollWheelValue - Mouse_Current.ScrollWheelValue) / 25f;

            bool DMouseDownActive = false;

            if (Keys_Current.IsKeyDown(Keys.OemPlus) | DMouseZValue > 1)
            {
                DMouseDownActive = true;
                // A fresh press steps the image once. Holding past 30 frames
                // repeats the step every frame. Image numbers wrap within 0 to 255.
                if (Keys_Previous.IsKeyUp(Keys.OemPlus) | Editor_Sticky_Key_Counter > 30)
                {
                    // Wheel steps also land here. With OemPlus not held, Keys_Previous.IsKeyUp is
                    // true, so the image steps on every frame a large enough wheel change is seen.
                    Editor_Block_Image++;
                    if (Editor_Block_Image > 255) Editor_Block_Image = 0;
                }
            }

            if (Keys_Current.IsKeyDown(Keys.OemMinus) | DMouseZValue < -1)
            {
                DMouseDownActive = true;
                if (Keys_Previous.IsKeyUp(Keys.OemMinus) | Editor_Sticky_Key_Counter > 30)
                {
                    Editor_Block_Image--;
                    if (Editor_Block_Image < 0) Editor_Block_Image = 255;
                }
            }

            // The repeat counter counts frames of unbroken +/-/wheel input. Any frame without such
            // input sets it back to 0, so auto-repeat begins again only after another 30 frames.
            if (DMouseDownActive == false)
            {
                Editor_Sticky_Key_Counter = 0;
            }
            else
            {
                Editor_Sticky_Key_Counter++;
            }

        }

        /// <summary>
        /// Reads the Sw, NG and SxSy values stored at the block under the cursor into the editor
        /// fields, so the next placement can copy them. It passes world pixel positions, not tile
        /// indices, to the GetBlock_ methods.
        /// </summary>
        private void Editor_Get_SxSySwNG()
        {

            // Adding 32 (half a tile) to the mouse position moves the sample point half a tile
            // right and down.
            int DMouse_X = G_Map_Draw_Start_X + ( Mouse_Current.X + 32);
            int DMouse_Y = G_Map_Draw_Start_Y + ( Mouse_Current.Y + 32);

            Editor_SxSyCoords = GetBlock_SxSy(DMouse_X, DMouse_Y);
            Editor_Sw_Value = GetBlock_Sw(DMouse_X, DMouse_Y);
            Editor_NG_Value = GetBlock_NG(DMouse_X, DMouse_Y);

            Editor_Last_Command = "Get SxSySwNG: " + Editor_SxSyCoords + "," + Editor_Sw_Value + "," + Editor_NG_Value;

        }


        /// <summary>
        /// Stores the tile under the cursor, plus the half-tile shift, as the SxSy value to use
        /// next. For example, origin 320 and mouse X 100 gives (320 + 132) / 64 = 7.
        /// </summary>
        private void Editor_Set_SxSyCoords()
        {

            int DMouse_X = G_Map_Draw_Start_X + (Mouse_Current.X + 32);
            int DMouse_Y = G_Map_Draw_Start_Y + (Mouse_Current.Y + 32);

            Editor_SxSyCoords = new Vector2(DMouse_X / 64, DMouse_Y / 64);
            Editor_Last_Command = "Set Block SxSy Value" + DMouse_X / 64 + "," + DMouse_Y / 64;

        }

        /// <summary>
        /// Writes the cursor's tile coordinate into the SxSy value of block 0,0. Origin and mouse
        /// are divided by 64 separately: origin 320 and mouse X 100 gives 5 + 2 = 7.
        /// </summary>
        private void Editor_Set_Player_Startpoint()
        {

            int DMouse_X = G_Map_Draw_Start_X / 64 + (Mouse_Current.X + 32) / 64;
            int DMouse_Y = G_Map_Draw_Start_Y / 64 + (Mouse_Current.Y + 32) / 64;

            SetBlock_SxSy(0, 0, new Vector2(DMouse_X, DMouse_Y));
            Editor_Last_Command = "Set start point " + DMouse_X + "," + DMouse_Y;
        }


        /// <summary>
        /// The selector sheet is drawn first so the cursor and preview drawn by Draw_Editor_Mouse
        /// appear on top of it.
        /// </summary>
        private void Draw_Editor()
        {
            if( Game_State == GAME_STATE_EDITOR_SELECT_BLOCK)
            {
                Draw_Editor_Select_Block();
            }

            Draw_Editor_Mouse();

        }

        /// <summary>
        /// Fills the screen and shows one block sheet. The 1024-pixel texture is scaled into 512
        /// pixels, so each 64-pixel tile becomes a 32-pixel cell, 16 to a row. This matches the
        /// divide-by-32 and *16 used when picking.
        /// </summary>
        private void Draw_Editor_Select_Block()
        {

            GraphicsDevice.Clear(Color.DarkViolet);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            if (Editor_Block_Layer != 3)
            {
                // Texture index is 40 + graphics set + layer * 10. For example, graphics set 2 on
                // layer 1 gives index 52.
                spriteBatch.Draw(
                        Textures[40 + G_GraphicsSet_InUse + Editor_Block_Layer * 10],
                        new Rectangle(0, 0, 512, 512),
                        new Rectangle(0, 0, 1024, 1024),
                        Color.White
                    );
            }
            else
            {
                // Layer 3 does not add the graphics set, so it always uses index 70.
                spriteBatch.Draw(
                        Textures[40 + Editor_Block_Layer * 10],
                        new Rectangle(0, 0, 512, 512),
                        new Rectangle(0, 0, 1024, 1024),
                        Color.White
                    );
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Draws what is under the cursor for the current editor state. Block previews snap to the
        /// 64-pixel screen grid and are shifted back by the origin's remainder within a tile.
        /// </summary>
        private void Draw_Editor_Mouse()
        {
            int DMouse_x = (G_Map_Draw_Start_X + Mouse_Current.X) / 64;
            int DMouse_y = (G_Map_Draw_Start_Y + Mouse_Current.Y) / 64;

            int DMouseRef_x = Mouse_Current.X / 64;
            int DMouseRef_y = Mouse_Current.Y / 64;

            int DStart_Tile_x = G_Map_Draw_Start_X / 64;
            int DStart_Tile_y = G_Map_Draw_Start_Y / 64;

            int DStart_Offset_x = G_Map_Draw_Start_X % 64;
            int DStart_Offset_y = G_Map_Draw_Start_Y % 64;

            if (Game_State == GAME_STATE_EDITOR)
            {

                if (Editor_Block_Layer <=2)
                {

                if (Editor_GrabCoords_Active == 0)
                {
                    Draw_A_Block(Editor_Block_Image, DMouseRef_x * 64 - DStart_Offset_x, DMouseRef_y * 64 - DStart_Offset_y, Color.White, Editor_Block_Layer);
                }
                else
                {
                    // Draws the grabbed rectangle with its bottom-right cell under the cursor. For
                    // example, TL (2,1) and BR (4,3) draws a 3x3 group, with block 3 * 16 + 4 = 52
                    // at the cursor and block 18 two tiles left and one tile up.
                    for (int yLoop = (int)Editor_GrabCoords_TL.Y; yLoop <= (int)Editor_GrabCoords_BR.Y; yLoop++)
                    {
                        for (int xLoop = (int)Editor_GrabCoords_TL.X; xLoop <= (int)Editor_GrabCoords_BR.X; xLoop++)
                        {
                            // yLoop * 16 + xLoop turns a sheet cell back into a block image
                            // number, the same formula the selector uses when picking.
                            Draw_A_Block(yLoop * 16 + xLoop, (DMouseRef_x + xLoop - (int)Editor_GrabCoords_BR.X) * 64 - DStart_Offset_x, (DMouseRef_y + yLoop - (int)Editor_GrabCoords_BR.Y) * 64 - DStart_Offset_y, Color.White, Editor_Block_Layer);
                        }
                    }
                }

                }
                else
                {
                    Draw_A_PickUp(Editor_Block_Image, DMouseRef_x * 64 - DStart_Offset_x, DMouseRef_y * 64 - DStart_Offset_y, Color.White, Editor_Block_Layer);
                }


                Print_Small(new Vector2(Mouse_Current.X, Mouse_Current.Y), "[" + Editor_Block_Image + "]" + Editor_Block_Layer, Color.White);

            }

            if (Game_State == GAME_STATE_EDITOR_SELECT_BLOCK)
            {

                if ((Mouse_Current.X > 0 & Mouse_Current.X < 512 & Mouse_Current.Y > 0 & Mouse_Current.Y < 512))
                {
                    // Hovering the sheet picks the block straight away. For example, mouse (100,
                    // 70) gives 2 * 16 + 3 = 35. The bounds are strict, so row 0 and column 0 of
                    // pixels do not pick.
                    Editor_Block_Image = Mouse_Current.Y / 32 * 16 + Mouse_Current.X / 32;

                    // The picked block is also drawn enlarged at a fixed spot, except on layer 3.
                    if(Editor_Block_Layer != 3) Draw_A_Block(Editor_Block_Image, 608, 328, Color.White, Editor_Block_Layer);
                }



                Print(new Vector2(Mouse_Current.X, Mouse_Current.Y), "^", Color.White);
            }

            if (Game_State == GAME_STATE_EDITOR_BADDIES)
            {
                // In the baddie editor the image number is used as a baddie image and drawn
                // snapped to the grid, with a "B" label.
                Draw_A_Baddie(Editor_Block_Image, DMouseRef_x * 64 - DStart_Offset_x, DMouseRef_y * 64 - DStart_Offset_y,Color.White,0);
                Print(new Vector2(Mouse_Current.X, Mouse_Current.Y), "B"+Editor_Block_Image, Color.White);
            }


        }

        /// <summary>
        /// Shows the last command, the level, the baddie count, the cursor's tile coordinate and
        /// the current Sw, NG and SxSy values. The tile coordinate uses the same half-tile rounding
        /// as Editor_Set_Player_Startpoint.
        /// </summary>
        private void Draw_Editor_HUD()
        {

            int DMouse_X = G_Map_Draw_Start_X / 64 + (Mouse_Current.X + 32) /64;
            int DMouse_Y = G_Map_Draw_Start_Y / 64 + (Mouse_Current.Y + 32) / 64;

            Print_Small(new Vector2(490, 40), "Last Command: " + Editor_Last_Command, Color.AliceBlue);
            Print_Small(new Vector2(160, 640), "Level: " + Editor_LevelNumber + " / Editor: ", Color.GreenYellow );
            Print_Small(new Vector2(880, 640), "Enemy Count: " + G_Baddies_Count, Color.GreenYellow);

            Print_Small(new Vector2(80, 10), "xy:" + DMouse_X + "," + DMouse_Y, Color.GreenYellow);
            Print_Small(new Vector2(80, 30), "Sw(" + Editor_Sw_Value + ") : NG(" + Editor_NG_Value + ")", Color.GreenYellow);
            Print_Small(new Vector2(80, 50), "Sx(" + Editor_SxSyCoords.X + ") : Sy(" + Editor_SxSyCoords.Y + ")", Color.GreenYellow);
        }


        /// <summary>
        /// Fills the pool with PARTICLE_MAX_DATA empty objects. It must run before any other
        /// particle method here, because they all index into Particle_Data and read or write its
        /// elements.
        /// </summary>
        private void Create_Particles_Setup()
        {

            Particle_Data = new Class_Particles[PARTICLE_MAX_DATA];

            for (int i = 0; i < PARTICLE_MAX_DATA; i++)
            {
                Particle_Data[i] = new Class_Particles();
            }

        }

        private void Particles_Clear_All()
        {
            for (int i = 0; i < PARTICLE_MAX_DATA; i++)
            {
                // Image -1 marks a free slot for Find_Particle_Space. The far-off coordinates keep
                // a cleared particle away from the play area.
                Particle_Data[i].Image = -1;
                Particle_Data[i].Coords = new Vector2(-10000, -10000);
            }
        }

        /// <summary>
        /// Linear scan for the first slot whose Image is 0 or less. When every slot is in use it
        /// returns 0, so the newest particle replaces whatever was in slot 0.
        /// </summary>
        private int Find_Particle_Space()
        {

            for (int i = 0; i < PARTICLE_MAX_DATA; i++)

            {

                if (Particle_Data[i].Image <= 0)
                {

                    return i;

                }

            }


            return 0;

        }


        private void Create_A_Particle_GunFlash(Vector2 Coords, int Flash_Direction, float Size)
        {

        }

        /// <summary>
        /// A still smoke puff at the given point that lasts 45 countdown steps. It faces the given
        /// direction.
        /// </summary>
        private void Create_A_Particle_GunSmoke_1(Vector2 Coords, int Flash_Direction)
        {

            System.Random DRandom = new System.Random();

            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_GUN_SMOKE_1;
            Particle_Data[DParticle_Num].Image = 1;
            Particle_Data[DParticle_Num].Coords = Coords;
            Particle_Data[DParticle_Num].CountDown = 45;
            Particle_Data[DParticle_Num].DirectionX = Flash_Direction;
            Particle_Data[DParticle_Num].Size = 24;
            Particle_Data[DParticle_Num].Velocity = new Vector2(0, 0);
            Particle_Data[DParticle_Num].AlphaValue = 1f;
        }

        /// <summary>
        /// Flame particles move at 12 times the given direction each step. For example, direction
        /// (0.6, 0.8) gives velocity (7.2, 9.6).
        /// </summary>
        private void Create_A_Particle_FlameThrower_1(Vector2 Coords, Vector2 Flame_Direction)
        {

            System.Random DRandom = new System.Random();

            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_FLAMETHROWER_FIRE_1;
            Particle_Data[DParticle_Num].Image = 13;
            Particle_Data[DParticle_Num].Coords = Coords;
            Particle_Data[DParticle_Num].CountDown = 25;
            Particle_Data[DParticle_Num].Size = 12;
            Particle_Data[DParticle_Num].Velocity = Flame_Direction * 12;
            Particle_Data[DParticle_Num].AlphaValue = 0.95f;
        }

        /// <summary>
        /// Turns the facing angle into a ground-plane direction: sin for X and -cos for Y. Angle 0
        /// gives (0, -1). Only bullet types 0 and 1 or lower spawn anything here.
        /// </summary>
        private void Create_A_Particle_Bullet_Player( float HitDamage)
        {

            Vector2 DDirection = new Vector2(0, 0);

            if (Player_Weapon_BulletType <= 1)
            {
                DDirection.X = (float)System.Math.Sin(Player_Facing_Angle);
                DDirection.Y = (float)-System.Math.Cos(Player_Facing_Angle);
                Create_A_Particle_Bullet_MultiDirection(DDirection, HitDamage);
                return;
            }

        }

        /// <summary>
        /// Spawns a player bullet at the player's position, aimed with a yaw/pitch rotation matrix.
        /// </summary>
        private void Create_A_Particle_Bullet_MultiDirection(Vector2 Direction, float HitDamage)
        {

            System.Random DRandom = new System.Random();

            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].HitDamage = HitDamage;
            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_BULLET_1;
            Particle_Data[DParticle_Num].Image = 124;
            Particle_Data[DParticle_Num].Coords = new Vector2(Player_X, Player_Y);
            Particle_Data[DParticle_Num].Coords_Y = -0.8f;
            Particle_Data[DParticle_Num].Velocity_Y = 0;
            Particle_Data[DParticle_Num].CountDown = 30;
            Particle_Data[DParticle_Num].DirectionX = Player_Direction_X;
            Particle_Data[DParticle_Num].Size = 0.005f;
            Particle_Data[DParticle_Num].Velocity = Direction * 4;
            Particle_Data[DParticle_Num].Velocity_Y = (float)-System.Math.Sin(Player_UpDown_Angle) * -2;

            // Yaw is the negated facing angle and pitch is the up/down angle. Forward.X and
            // Forward.Z become ground-plane motion, and Forward.Y becomes height motion, each at
            // speed 10.
            Matrix Rotation = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle, Player_UpDown_Angle, 0);

            Particle_Data[DParticle_Num].Velocity = new Vector2(Rotation.Forward.X, Rotation.Forward.Z) * 10;
            Particle_Data[DParticle_Num].Velocity_Y = Rotation.Forward.Y * 10;

            // The bullet starts 0.25 units to the right of the player and 2.25 units forward along
            // the aim, height included.
            Particle_Data[DParticle_Num].Coords += new Vector2(Rotation.Right.X, Rotation.Right.Z) * 0.25f;
            Particle_Data[DParticle_Num].Coords += new Vector2(Rotation.Forward.X, Rotation.Forward.Z) * 2.25f;
            Particle_Data[DParticle_Num].Coords_Y += Rotation.Forward.Y * 2.25f;

            Particle_Data[DParticle_Num].AlphaValue = 0.75f;

        }

        private void Create_A_Particle_Bullet_Baddie_1( Vector2 Coords, Vector2 BulletDirection)
        {

            // DirectionX keeps only the sign of the bullet's X direction; a zero X counts as
            // facing right.
            int Baddie_DirectionX = 1;
            if (BulletDirection.X < 0) Baddie_DirectionX = -1;

            System.Random DRandom = new System.Random();
            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_BULLET_BADDIE_1;
            Particle_Data[DParticle_Num].Image = 4;
            Particle_Data[DParticle_Num].Coords = Coords;
            Particle_Data[DParticle_Num].CountDown = 80;
            Particle_Data[DParticle_Num].DirectionX = Baddie_DirectionX;
            Particle_Data[DParticle_Num].Size = 12;
            // The velocity is used exactly as passed, so the caller decides the bullet's speed.
            Particle_Data[DParticle_Num].Velocity = BulletDirection;
            Particle_Data[DParticle_Num].AlphaValue = 1;


        }

        /// <summary>
        /// Makes a burst of five hit particles at one point. Each gets its own random spread and
        /// starts 4 units up with a vertical velocity of 0.08.
        /// </summary>
        private void Create_A_Particle_Baddie_Hit_Bullet( Vector2 Coord_pxpy)
        {

            System.Random DRandom = new System.Random();
            int DParticle_Num = 0;

            for (int i = 0; i < 5; i++)
            {

                DParticle_Num = Find_Particle_Space();

                Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_BADDIE_HIT_1;
                Particle_Data[DParticle_Num].Image = 124;
                Particle_Data[DParticle_Num].Coords = Coord_pxpy;
                Particle_Data[DParticle_Num].CountDown = 240;
                Particle_Data[DParticle_Num].DirectionX = 1;
                Particle_Data[DParticle_Num].Size = 0.23f;

                // Random.Next(-100, 100) never returns 100, so each component lies in -1 to 0.99.
                // After the 0.75 scale below it lies in -0.75 to 0.7425.
                Particle_Data[DParticle_Num].Velocity = new Vector2((DRandom.Next(-100, 100) / 100f), (DRandom.Next(-100, 100) / 100f));
                Particle_Data[DParticle_Num].Velocity = Particle_Data[DParticle_Num].Velocity * 0.75f;
                Particle_Data[DParticle_Num].Coords_Y = -4;
                Particle_Data[DParticle_Num].Velocity_Y = .08f;
                Particle_Data[DParticle_Num].AlphaValue = 0.7f;

            }



        }

        /// <summary>
        /// A still particle of size 64 that lasts 130 countdown steps. It faces the player's
        /// current direction.
        /// </summary>
        private void Create_A_Particle_Orb_1(Vector2 Coord_pxpy)
        {

            System.Random DRandom = new System.Random();
            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_ORB_1;
            Particle_Data[DParticle_Num].Image = 1;
            Particle_Data[DParticle_Num].Coords = Coord_pxpy;
            Particle_Data[DParticle_Num].CountDown = 130;
            Particle_Data[DParticle_Num].DirectionX = Player_Direction_X;
            Particle_Data[DParticle_Num].Size = 64;
            Particle_Data[DParticle_Num].Velocity = new Vector2(0, 0);
            Particle_Data[DParticle_Num].AlphaValue = 1;

        }

        /// <summary>
        /// Snaps the point to the centre of its 64-pixel tile, with Y raised 12 pixels. For
        /// example, (130, 70) becomes (160, 84).
        /// </summary>
        private void Create_A_Particle_Switch_1(Vector2 Coords)
        {

            int DSx = (int) ( Coords.X  / 64);
            DSx = DSx * 64 + 32;
            Coords.X = DSx;

            int DSy = (int)(Coords.Y / 64);
            DSy = DSy * 64 + 32 - 12;
            Coords.Y = DSy;

        }

        private void Create_A_Particle_Fire_1(Vector2 Coords)
        {

            // Fire is only spawned on frames that are multiples of 10, and
            // three particles are made each time. This limits how fast the pool fills.
            if (G_Frame_Counter % 10 != 0) return;

            System.Random DRandom = new System.Random();
            int DParticle_Num = 0;

            for (int i = 0; i <= 2; i++)
            {

                DParticle_Num = Find_Particle_Space();

                // Each spawn makes three particles sharing one start point. Their random drift is
                // scaled by 0.3, so each component lies in -0.3 to 0.297.
                Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_FIRE_1;
                Particle_Data[DParticle_Num].Image = 124;
                Particle_Data[DParticle_Num].Coords = Coords;
                Particle_Data[DParticle_Num].CountDown = 180;
                Particle_Data[DParticle_Num].DirectionX = 1;
                Particle_Data[DParticle_Num].Size = 0.4f;

                Particle_Data[DParticle_Num].Velocity = new Vector2((DRandom.Next(-100, 100) / 100f), (DRandom.Next(-100, 100) / 100f));
                Particle_Data[DParticle_Num].Velocity = Particle_Data[DParticle_Num].Velocity * 0.3f;
                Particle_Data[DParticle_Num].Coords_Y = -30.1f;
                Particle_Data[DParticle_Num].Velocity_Y = 0.8f;
                Particle_Data[DParticle_Num].AlphaValue = 0.9f;

            }



        }

        /// <summary>
        /// Makes 80 rolls with a 100 in 1000 chance each, so about 8 pieces on average. The count
        /// can range from none to 80.
        /// </summary>
        private void Create_A_Particle_Baddie_Split_1(int Baddie_Ref)
        {

            for (int i = 0; i < 80; i++)
            {
                if (G_Random.Next(1000) < 100) Create_A_Particle_Baddie_Split_1_Part_1(Baddie_Ref);
            }
        }

        /// <summary>
        /// A piece copies the baddie's image and position. Its velocity components are Next(10) -
        /// 5, each a whole number from -5 to 4, and it lasts 40 countdown steps.
        /// </summary>
        private void Create_A_Particle_Baddie_Split_1_Part_1(int Baddie_Ref)
        {

            int DParticle_Num = Find_Particle_Space();

            Particle_Data[DParticle_Num].TypeOfParticle = Class_Particles.PARTICLE_BADDIE_PARTS_1;
            Particle_Data[DParticle_Num].Image = Baddie_Data[Baddie_Ref].Image;
            Particle_Data[DParticle_Num].Coords = Baddie_Data[Baddie_Ref].Coords;
            Particle_Data[DParticle_Num].CountDown = 40;
            Particle_Data[DParticle_Num].DirectionX = 0;
            Particle_Data[DParticle_Num].Size = 32;
            Particle_Data[DParticle_Num].Velocity = new Vector2(G_Random.Next(10) - 5, G_Random.Next(10) - 5);
            Particle_Data[DParticle_Num].AlphaValue = .8f;
        }

    }

}
