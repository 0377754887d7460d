/*
 * Runs the per-frame logic for the screens outside normal play: paused options, credits, death,
 * game over, game complete, and end of level with its bonus. It also holds the player's per-frame
 * update, controller rumble, weapon firing and some CPU-side texture effects. Each screen method
 * refreshes the previous and current keyboard and gamepad state, then reacts to presses by
 * changing Game_State and shared fields such as Player_Lives, Player_Health and the ammo counts.
 * Firing and Update_Player are linked through Player_Weapon_Reloading and Player_Weapon_Recoil.
 * Rumble presets set a frame countdown and two strengths, and Update_Rumble applies them once per
 * frame.
 */
using System;
using System.Linq;
using System.Xml.Serialization;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;
using SkinnedModel;


namespace Blaster
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        
        public void Update_GAME_STATE_PAUSED_CONTROLS()
        {
            // The last frame's state moves into the Previous fields before the new state is read,
            // so the click checks below compare this frame against the last one.
            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Change the buttons here if you want to check if one has been has been clicked..
            //Check to see if user has unpaused the game..
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A) || Check_Input_Clicked_Joypad(Buttons.B))
            {
                Game_State = GAME_STATE_GAME_PAUSED;

            }
            //change the toggle the rumble power on/off setting
            //Have issue with the joypad detecting as clicked so trigger rumble..
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.X, Keys.X))
            {
                // G_Rumble_PowerOnOff multiplies both vibration strengths in Update_Rumble, so
                // flipping it between 1 and 0 turns rumble on or off without touching the active
                // preset.
                G_Rumble_PowerOnOff = 1.0f - G_Rumble_PowerOnOff;

            }

            //Toggle the Y axis value for aiming up and down by the player
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.Y, Keys.Y))
            {
                // G_Invert_Y_Axis flips between 0 and 1 on each press, provided it starts at one
                // of those two values.
                G_Invert_Y_Axis = 1 - G_Invert_Y_Axis;

            }
        }

        public void Update_GAME_STATE_MENU_CREDITS()
        {
            


            // Only the current state is read here. The Previous fields are updated after the
            // checks, so on the next call they hold this call's state.
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Change the buttons here if you want to check if one has been has been clicked..
            if ( Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.Space) || Check_Input_Clicked_Joypad(Buttons.B) )
            {
                Game_State = GAME_STATE_MENU_MAIN;
            }
            // Saved after the checks so that a press that is still held when the next frame runs
            // is not seen as a new click.
            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
        }
       
        #region " PLAYER DEATH "
        public void Update_GAME_STATE_GAME_PLAYER_DIED()//Here anim of dieing has finished, now check input to see if player wanted to respawn and restart or decided to end game for now..
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Change the buttons here if you want to check if one has been has been clicked..

            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))
            {
                // A respawn puts the player back at the stored respawn point and sets
                // Player_Death_Anim to -1. That -1 is the value Update_Player needs before it can
                // start a new death animation.
                Player_X = Player_Respawn_X;
                Player_Y = Player_Respawn_Y;
                Player_Death_Anim = -1;
                Player_Health = 100;
                // The pistol gets a full magazine of 10 plus 4 spare cartridges, but only when
                // both its magazine and spares are empty.
                if (Player_Weapon_Ammo_Pistol == 0 && Player_Weapon_Ammo_Pistol_Cartridge == 0) { Player_Weapon_Ammo_Pistol = 10; Player_Weapon_Ammo_Pistol_Cartridge = 4; }
                // Gestation mode refills every weapon on each respawn.
                if (G_Game_Mode == GAME_MODE_GESTATION) 
                {
                    Player_Weapon_Ammo_Rifle = 99; Player_Weapon_Ammo_Shotgun = 10; Player_Weapon_Ammo_Pistol = 10;
                    Player_Weapon_Ammo_Rifle_Cartridge = 99; Player_Weapon_Ammo_Pistol_Cartridge = 99; Player_Weapon_Ammo_Shotgun_Cartridge = 99;
                }

                // Restarts the start-of-play countdown at 120 for the resumed game.
                GameStarting_Countdown = 120;
                // While a boss is active and the rifle is empty, the rifle is given 100 rounds and
                // Player_Weapon_BulletType is set to 1.
                if (G_BOSS_ActiveBossCounter != 0 && Player_Weapon_Ammo_Rifle == 0)
                { Player_Weapon_BulletType = 1; Player_Weapon_Ammo_Rifle = 100; }
                
                // Each death takes a life. Lives are clamped to 0 so the game over screen never
                // shows a negative count.
                Player_Lives--;
                // For example, with 1 life left the decrement gives 0, which plays the game-over
                // sound and switches to the game-over screen instead of resuming play.
                if (Player_Lives <= 0)
                {
                    GameAudio.Play(Audio.GAME_GAMEOVER);
                    Game_State = GAME_STATE_GAME_OVER;
                    Player_Lives = 0;
                }
                else
                {
                    Game_State = GAME_STATE_GAME_RUNNING;
                }
            }

        }
        #endregion
        #region " GAME OVER "

        public void Update_GAME_STATE_GAME_OVER()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Change the buttons here if you want to check if one has been has been clicked..
            if (Check_Input_Clicked_Joypad(Buttons.B) || Keys_Current.IsKeyDown(Keys.B))
            {
                Player_X = Player_Respawn_X;
                Player_Y = Player_Respawn_Y;
                Player_Death_Anim = -1;
                Player_Health = 100;
                // Lives go back to 6 and music track 1 is selected before returning to the main
                // menu. The level and ammo values are left as they are here.
                Player_Lives = 6;
                Game_State = GAME_STATE_MENU_MAIN;
                GameAudio.Music_SetTrack(1);
            }
        }

        #endregion " GAME OVER "
        #region " BOSS WIN"
        public void Update_GAME_STATE_GAME_COMPLETED()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Change the buttons here if you want to check if one has been has been clicked..
            if (Check_Input_Clicked_Joypad(Buttons.B) || Keys_Current.IsKeyDown(Keys.B))
            {
                // Resets the scrolling text on the completion screen to the top, so it starts from
                // the beginning next time.
                G_GameComplete_ScrollingText_Ypos = 0;
                Player_X = Player_Respawn_X;
                Player_Y = Player_Respawn_Y;
                Player_Death_Anim = -1;
                Player_Health = 100;
                Player_Lives = 6;
                Game_State = GAME_STATE_MENU_MAIN;
                GameAudio.Music_SetTrack(1);
            }

        }

        #endregion " BOSS WIN"
        #region " END OF LEVEL"
        public void Update_GAME_STATE_GAME_ENDOFLEVEL()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);

            // The score gained is moved into Player_Score. G_EndOfLevel_Bonus_Flag is set to 0 so
            // the bonus screen hands out its lives on its first frame.
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.Space)){
            Player_Score += Player_Score_Gained;
            Player_Score_Gained = 0;
            G_EndOfLevel_Bonus_Flag = 0;
            Game_State = GAME_STATE_GAME_ENDOFLEVEL_BONUS; }
        }

        public void Update_GAME_STATE_GAME_ENDOFLEVEL_BONUS()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            //Pressed END OF LEVEL TO COUNT UP SCORE TO CRYSTALS AND DNA AWARDED... then credit lives gained, not score gained now..
            if (G_EndOfLevel_Bonus_Flag == 0) 
            {
                Player_Score = 0;
                Player_Score_Gained = 0;
                G_EndOfLevel_Bonus_Flag = 2;
                Player_Lives += (G_Total_Pickups_Crystals / 20);
                Player_Lives += (G_Total_Pickups_DNA / 4);

            }
                // In state 1, Player_Score_Gained goes up by one every 30 frames. When it reaches
                // 10 it wraps to 0 and grants a life. The state ends once G_Total_Pickups_Crystals
                // reaches its start amount.
                if (G_EndOfLevel_Bonus_Flag == 1)
            {
                if (G_Frame_Counter % 30 == 0)
                {
                    Player_Score_Gained += 1;
                    if (Player_Score_Gained >= 10) { Player_Score_Gained=0; Player_Lives++; }


                    if (G_Total_Pickups_Crystals >= G_Total_Pickups_Crystals_StartAmount) 
                    {
                        Player_Score_Gained = 0;
                        G_EndOfLevel_Bonus_Flag = 2;

                    }
                }
            }


            //Update
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))
            {
                Player_Health = 100;
                Player_Score = 0;
                Player_Score_Gained = 0;
                // Moving to the next level switches to graphics set 1 above level 5. Passing
                // G_MAX_GAMELEVEL wraps the level back to 1 and shows the completion screen
                // instead of starting the next level.
                G_GameLevel += 1;
                G_GraphicsSet_InUse = 0;
                if (G_GameLevel > 5) G_GraphicsSet_InUse = 1;
                // Cleared so the next bonus screen hands out lives again.
                G_EndOfLevel_Bonus_Flag = 0;
                Game_State = GAME_STATE_GAME_INIT;
                if (G_GameLevel > G_MAX_GAMELEVEL) { G_GameLevel = 1; Game_State = GAME_STATE_GAME_COMPLETED; }
            }
        }
        #endregion " END OF LEVEL"
        #region " POST EFFECT "
        /// <summary>
        /// GetData fills a row-major array, so pixel (x, y) is at x + y * Width. The result is
        /// indexed [x, y]; for example, on a 640-wide texture, colors2D[5, 2] comes from
        /// colors1D[1285].
        /// </summary>
        private Color[,] TextureTo2DArray(Texture2D texture)
        {
            Color[] colors1D = new Color[texture.Width * texture.Height];
            texture.GetData(colors1D);

            Color[,] colors2D = new Color[texture.Width, texture.Height];


            for (int x = 0; x < texture.Width; x++)
                for (int y = 0; y < texture.Height; y++)
                    colors2D[x, y] = colors1D[x + y * texture.Width];

            return colors2D;

        }
        /// <summary>
        /// Overwrites the given texture with a black overlay and returns the same texture object.
        /// The overlay's strength depends on distance and angle from the point (320, 180), the
        /// centre of a 640x360 image.
        /// </summary>
        private Texture2D Gradient_1(Texture2D texture)
        {
            float Px = 0; float Py = 0; float Offx = 0;
            float input = 0; float angle = 0;
            float angle_offset = 0;
            Color FX_COLORZ = Color.White;
            Color[] FXColz = new Color[texture.Width * texture.Height];
            texture.GetData(FXColz);
            Color[,] Outp_Colorz = new Color[texture.Width, texture.Height];
            for (int cx = 0; cx < texture.Width; cx++)
            {
                for (int cy = 0; cy < texture.Height; cy++)
                {
                    input = (new Vector2(cx - 320, cy - 180)).Length();
                    // 250 / 4 is integer division, so the distance is divided by 62.
                    input /= (250 / 4);
                    angle_offset = 1;
                    if (cy > 180)
                    {
                        input = 0.95f; 
                    } else 
                    {
                        // Above the centre, angle is the horizontal distance over the vertical
                        // distance. For pixel (420, 80), Px = 100 and Py = 100, giving angle 1.
                        // The distance is 141.4 / 62 ≈ 2.28, so Offx = 2.28, which is clamped to
                        // 0.85.
                        Px = cx - 320;
                        if (Px < 0) Px *= -1;
                        Py = cy - 180;
                        Py *= -1;
                        angle = 1;
                        if (Py != 0)
                        {
                            angle = Px * 1 / (Py / 1);
                        } else
                        {
                            angle = Px / 1;
                        }
                    }

                    Offx = (input * angle);
                    if (Offx < 0) Offx = 0;
                    // Offx is kept in 0..0.85. Multiplying Color.Black by it scales every channel,
                    // alpha included, so the darkest pixel has alpha of about 217 rather than 255.
                    if (Offx > 0.85f) Offx = 0.85f;
                    FX_COLORZ = Color.Black;
                    FX_COLORZ *= Offx;
                    FXColz[cx + cy * texture.Width] = FX_COLORZ;
                }
            }
            Texture2D theDestination = texture;
            theDestination.SetData(FXColz);




            return theDestination;
        }
        /// <summary>
        /// Col is a struct passed by value, so setting its alpha only affects the copy written
        /// here. Every pixel of the texture is replaced with that colour, and the same texture
        /// object is returned.
        /// </summary>
        private Texture2D ClearTexture(Texture2D texture, Color Col, byte AlphaValue)
        {
            Color[] FXColz = new Color[texture.Width * texture.Height];
            Col.A = AlphaValue;
            for (int cx = 0; cx < texture.Width; cx += 1)
            {
                for (int cy = 0; cy < texture.Height; cy += 1)
                {
                    FXColz[cx + cy * texture.Width] = Col;
                }
            }
            Texture2D theDestination = texture;
            theDestination.SetData(FXColz);
            return theDestination;

        }
        /// <summary>
        /// Casts about 90 rays (offsets from -0.45 to 0.45 in steps of 0.01) from the screen centre
        /// around Player_Facing_Angle. Each ray writes black pixels whose alpha grows with distance
        /// into a copy of Textures[1]'s pixels, and the result is written into the given texture.
        /// The array is sized from the given texture, so Textures[1] has to have the same
        /// dimensions.
        /// </summary>
        private Texture2D LightMap_1(Texture2D texture)
        {
            //God Ray lighting..
            int MAX_BRIGHTNESS = 220;
            int Ray_Size = 2;
            Color FX_COLORZ = Color.Black;
            
            float Ray_X = 0; float Ray_Y = 0; float Ray_Xu = 0; float Ray_Yu = 0;
            Color[] FXColz = new Color[texture.Width * texture.Height];
            
            Textures[1].GetData(FXColz);
            float angle=0;
            int Ray_Density = 0;

            int Acc = 300;

            // Radi is 300 / 250 × 1.2 = 1.44 and turns distance from the centre into alpha. For
            // example, 50 units out gives alpha 72.
            float Radi=(Acc/250f)*1.2f;
            for (float ax = -0.45f; ax < 0.45f; ax += 0.01f)
            {
                Ray_X = 320; Ray_Y = 180;
                angle = Player_Facing_Angle;
                angle += ax;
                // Angle 0 points up the screen, because Y is the negated cosine.
                Ray_Xu = (float)Math.Sin(angle) * Ray_Size;
                Ray_Yu = -(float)Math.Cos(angle) * Ray_Size;
                // Ray_Step goes up by 2 while it is below 300 / 2 = 150, so there are 75 steps of
                // 2 units each. A ray reaches at most 150 units, about alpha 216, which stays
                // under MAX_BRIGHTNESS.
                for (int Ray_Step = 0; Ray_Step < Acc / Ray_Size; Ray_Step += Ray_Size)
                {
                    Ray_X += Ray_Xu;
                    Ray_Y += Ray_Yu;
                    FX_COLORZ = Color.Black;
                    Ray_Density = (int)(new Vector2(Ray_X - 320, Ray_Y - 180).Length()*Radi);

                    if (Ray_Density > MAX_BRIGHTNESS)
                        Ray_Density = MAX_BRIGHTNESS;
                    FX_COLORZ.A = (byte)Ray_Density;
                    // On a wall hit, Ray_Step jumps past the loop limit to end this ray. The hit pixel
                    // gets a fixed alpha of 100. Ray positions are scaled by Ray_Size about the
                    // 640x360 screen centre to get map coordinates.
                    if (Check_Map_Collision(new Vector2((this.Player_X + ((Ray_X * Ray_Size) - 640)),(Player_Y + ((Ray_Y * Ray_Size) - 360)))) != 0) { Ray_Step = 260; FX_COLORZ.A = 100; }
                    // The bounds stop at 639 and 359 so that the 2x2 block written below, which
                    // includes x+1 and y+1, stays inside a 640x360 buffer.
                    if ((Ray_X > 0) && (Ray_X < 639) && (Ray_Y > 0) && (Ray_Y < 359))
                    {
                        FXColz[(int)Ray_X + (int)Ray_Y * texture.Width] = FX_COLORZ;
                        FXColz[(int)Ray_X + 1 + (int)Ray_Y * texture.Width] = FX_COLORZ;
                        FXColz[(int)Ray_X + (int)(Ray_Y + 1) * texture.Width] = FX_COLORZ;
                        FXColz[(int)Ray_X + 1 + (int)(Ray_Y + 1) * texture.Width] = FX_COLORZ;
                    }

                }
            }
            texture.SetData(FXColz);

            return texture;
        }

        /// <summary>
        /// Binds renderTarget, then draws the texture to fill that target's full size through the
        /// other overload.
        /// </summary>
        private void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            //Draws a fullscreen quad using current render targets dimensions..
            DrawFullscreenQuad(texture,renderTarget.Width,renderTarget.Height,effect);
        }

        private void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect)
        {
            // Opaque blending replaces the target's pixels. The optional effect is applied to the
            // whole quad.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
            spriteBatch.Draw(texture,new Rectangle(0,0,width,height),Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws source rectangle 640x360 of Textures[0], rotated by Player_Facing_Angle around
        /// (320, 176), into a 2560x1440 area whose origin lands at (640, 360). The texture
        /// parameter is returned unchanged.
        /// </summary>
        private Texture2D LightMap_2(Texture2D texture)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            spriteBatch.Draw(Textures[0], new Rectangle(640, 360, 2560, 1440), new Rectangle(0, 0, 640, 360), Color.White, Player_Facing_Angle, new Vector2(320, 176), SpriteEffects.None, 0);
            spriteBatch.End();

            return texture;
        }
        #endregion
        #region " GENERAL UPDATE PLAYER ETC "
        private void Create_Map()
        {

         

            Random rnd = new Random();

            // Level and enemy data are both loaded under the same level name.
            Load_LevelData("TestLevel2");
            Load_BaddieData("TestLevel2");
        }

        public void Update_Player()
        {
            // Does nothing for states numbered at or above GAME_STATE_EDITOR.
            if (Game_State >= GAME_STATE_EDITOR) return;
            // Aiming fades by 0.075 per update, so it goes from 1 to 0 in about 14 updates.
            if (Player_Weapon_Aiming > 0) { Player_Weapon_Aiming -= 0.075f; if (Player_Weapon_Aiming < 0) Player_Weapon_Aiming = 0; }

            // Reloading is set to 1 by the shoot methods when a magazine is empty. Ammo is
            // repacked only on that first frame, and only when no weapon change is pending.
            if(Player_Weapon_Reloading>0)
            {
                if (Player_Weapon_Reloading == 1) 
                {
                    GameAudio.Play(Audio.WEAPON_RIFLE_CLICK);
                    if (Player_Weapon_Primary_ChangeTo == Player_Weapon_Primary)
                    {
                        if (Player_Weapon_Primary == WEAPON_PRIMARY_RIFLE)
                        {
                            int TOTM = 99;
                            // All rounds are combined, then one full magazine is split off and the
                            // rest becomes whole cartridges. This repack logic is the same for
                            // each weapon.
                            int x = (Player_Weapon_Ammo_Rifle_Cartridge * TOTM) + (int)Player_Weapon_Ammo_Rifle;
                            int y = 0;
                            int z = 0;
                            if (x <= TOTM) { y = x; z = 0; }
                            else { y = TOTM; x -= TOTM; z = x / TOTM; }
                            Player_Weapon_Ammo_Rifle = y; Player_Weapon_Ammo_Rifle_Cartridge = z;
                        }
                        if (Player_Weapon_Primary == WEAPON_PRIMARY_PISTOL) 
                        {
                            int TOTM = 10;
                            // For example, 4 pistol cartridges and 0 rounds give x = 40, so the
                            // magazine becomes 10, and the remaining 30 / 10 gives 3 cartridges.
                            int x = (Player_Weapon_Ammo_Pistol_Cartridge * TOTM) + (int)Player_Weapon_Ammo_Pistol;
                            int y = 0;
                            int z = 0;
                            if (x <= TOTM) { y = x; z = 0; }
                            else {y = TOTM; x -= TOTM;  z = x / TOTM; }
                            Player_Weapon_Ammo_Pistol = y; Player_Weapon_Ammo_Pistol_Cartridge = z;
                        }
                        if (Player_Weapon_Primary == WEAPON_PRIMARY_SHOTGUN) 
                        {
                            int TOTM = 10;
                            int x = (Player_Weapon_Ammo_Shotgun_Cartridge * TOTM) + (int)Player_Weapon_Ammo_Shotgun;
                            int y = 0;
                            int z = 0;
                            if (x <= TOTM) { y = x; z = 0; }
                            else { y = TOTM; x -= TOTM; z = x / TOTM; }
                            Player_Weapon_Ammo_Shotgun = y; Player_Weapon_Ammo_Shotgun_Cartridge = z;

                        }
                    }
                }
                // At 0.02 per update, a reload lasts 50 updates. The weapon switch below happens
                // halfway through, after 25.
                Player_Weapon_Reloading -= 0.02f;
                if (Player_Weapon_Reloading <= (1f / 2f)) 
                {
                     Player_Weapon_Primary = Player_Weapon_Primary_ChangeTo;
                }
                if (Player_Weapon_Reloading <= 0f) 
                {
                    Player_Weapon_Reloading = 0f;
                }
            }
            // Health below 20 slowly regenerates at 0.05 per update. Above 20 it does not
            // regenerate.
            if (Player_Health < 20)
            {
                Player_Health += (0.05f);
            }
            if (Player_Health > 100) Player_Health = 100;
            // The map is drawn from 640 left and 360 above the player, clamped at 0 near the
            // top-left edges of the map.
            G_Map_Draw_Start_X = (int)Player_X - (640);
            G_Map_Draw_Start_Y = (int)Player_Y - (360);
            if (G_Map_Draw_Start_X < 0) G_Map_Draw_Start_X = 0;
            if (G_Map_Draw_Start_Y < 0) G_Map_Draw_Start_Y = 0;
            int bx = (int)(Player_X / C_MAP_BLOCK_SIZE);//Protect from walking off Map block edges
            int by = (int)(Player_Y / C_MAP_BLOCK_SIZE);

            // The death animation starts only if it is not already running. Health is set to -10
            // so the player stays dead until the respawn resets it.
            if (Player_Death_Anim == -1)
            {
                if (Player_Health <= 0)
                {

                    Player_Death_Anim = 0; Player_Health=-10;


                }
            }



            int x2 = (this.Get_A_Block((int)(this.Player_X / C_MAP_BLOCK_SIZE), ((int)this.Player_Y - 32) / C_MAP_BLOCK_SIZE, 1));
            G_HUD_HintText = "";
            //Within distance to where preferably needs to be looking at it..

            Vector2 Ray_Pos = new Vector2(Player_X, Player_Y);
            // The probe point is 15 units ahead in the camera's facing direction. The camera's Z
            // maps onto the map's Y.
            Ray_Pos.X += G_Camera_Direction.X * 15;
            Ray_Pos.Y += G_Camera_Direction.Z * 15;
            int SW = GetBlock_Sw(Ray_Pos.X, Ray_Pos.Y);
            //Check for door locked and eval colour string text to show in hud text display..
            if (Check_Map_Collision_RadiusArea(Ray_Pos, 20, 173) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 172) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 174) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 175) != 0)
            {
                string Lock_Text = "";


                if (SW != 0)
                {
                    G_HUD_HintText = "DOOR LOCKED";
                    if (G_GameLevel <= 2) G_HUD_HintText = "LOCKED. FIND COMPUTER TO OPEN.";
                }
            }


            if (Check_Map_Collision_RadiusArea(Ray_Pos, 20, 168) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 169) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 170) != 0 ||
                Check_Map_Collision_RadiusArea(Ray_Pos, 20, 171) != 0)
            {
                // GetBlock_SxSy is scaled by the block size to get the position that the lock's
                // switch is read from and written to.
                Vector2 LockPos = (GetBlock_SxSy(Ray_Pos.X, Ray_Pos.Y) * C_MAP_BLOCK_SIZE);
                int SwLock = GetBlock_Sw(LockPos.X, LockPos.Y);

                //Check if input is pressed..
                string Lock_Text = "UNLOCK";
                if (SwLock == 0) Lock_Text = "LOCK";
                G_HUD_HintText = "a " + Lock_Text + " DOOR ";
                if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))
                {
                    // Each press flips the switch between 0 and 1. The hint says LOCK when it is 0
                    // and UNLOCK otherwise.
                    SetBlock_Sw(LockPos.X, LockPos.Y, 1 - SwLock);
                }
            }

            //Weapon_Pick_Up section
            if (Check_Map_Collision_RadiusArea(Ray_Pos, 20, 119) != 0 ||//Shotgun
               Check_Map_Collision_RadiusArea(Ray_Pos, 20, 121) != 0 ||//Rifle
               Check_Map_Collision_RadiusArea(Ray_Pos, 20, 122) != 0 ||
               Check_Map_Collision_RadiusArea(Ray_Pos, 20, 120) != 0)//Pistol

            {
                G_HUD_HintText = "";
                // The switch value chooses the pickup: 1 gives the rifle and 2 gives the shotgun.
                // A value of 0 means there is no pickup.
                if (SW != 0)
                {

                    G_HUD_HintText = "";
                    if (SW == 1) G_HUD_HintText = "a  GET RIFLE a";
                    if (SW == 2) G_HUD_HintText = "a  GET SHOTGUN a";

                    if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))
                    {
                        // Recoil is set to 1 so the shoot methods, which return while recoil is
                        // above 0, do not fire on the same press.
                        Player_Weapon_Recoil = 1.0f;
                        // Player_Weapon_Primary_ChangeTo is set to match the new weapon so the
                        // half-reload switch in this method does not change it back.
                        if (SW == 1) { Player_Weapon_Ammo_Rifle = 99f; Player_Weapon_Ammo_Rifle_Cartridge += 4; Player_Weapon_Primary_ChangeTo = WEAPON_PRIMARY_RIFLE; Player_Weapon_Primary = WEAPON_PRIMARY_RIFLE; }
                        if (SW == 2) { Player_Weapon_Ammo_Shotgun = 10f; Player_Weapon_Ammo_Shotgun_Cartridge += 4; Player_Weapon_Primary_ChangeTo = WEAPON_PRIMARY_SHOTGUN; Player_Weapon_Primary = WEAPON_PRIMARY_SHOTGUN; }
                        // The switch is cleared, which uses up the pickup so it gives no more
                        // hints and no second grant.
                        SetBlock_Sw(Ray_Pos.X, Ray_Pos.Y, 0);

                    }

                }
            }
            




            // Once started, the end-of-level animation runs for 361 updates and then goes to the
            // bonus screen.
            if (Player_EndOfLevel_Anim != -1)
            {
                Player_EndOfLevel_Anim += 1; 
                if (Player_EndOfLevel_Anim > 360)
                    {
                        Player_EndOfLevel_Anim = -1;  
                        Game_State = GAME_STATE_GAME_ENDOFLEVEL_BONUS;
                    }
            }

            int B = this.Check_PickUp_Collision(Player_X, Player_Y);

            // The position is saved last, so next update it holds where the player was at the end
            // of this one.
            Player_Previous_X = Player_X; Player_Previous_Y = Player_Y;

        }

        #endregion
        #region " RUMBLE "

        /// <summary>
        /// Call once per frame. The vibration keeps going until the countdown runs out, then
        /// Rumble_Stop zeros the motors.
        /// </summary>
        private void Update_Rumble()
        {
            if (G_Rumble_FrameCountDown > 0)
            {
                G_Rumble_FrameCountDown -= 1;
                // Strengths are scaled by G_Rumble_PowerOnOff, which the pause screen flips
                // between 1 and 0.
                GamePad.SetVibration(Player_Controller_Index, G_Rumble_Low_Freq_Value*G_Rumble_PowerOnOff, G_Rumble_High_Freq_Value*G_Rumble_PowerOnOff);
            } else 
            {
                Rumble_Stop();
            }
        }

        /// <summary>
        /// Each preset only sets a duration, counted in Update_Rumble calls, and the two motor
        /// strengths. A new preset replaces any rumble already running.
        /// </summary>
        private void Rumble_Player_Dying(float Low, float High)
        {
            G_Rumble_FrameCountDown = 5;
            G_Rumble_Low_Freq_Value = Low;
            G_Rumble_High_Freq_Value = High;

        }
        private void Rumble_Player_CheckPoint()
        {
            G_Rumble_FrameCountDown = 28;
            G_Rumble_Low_Freq_Value = 0.2f;
            G_Rumble_High_Freq_Value = 1.0f;

        }
        private void Rumble_Menu_Options()
        {
            G_Rumble_FrameCountDown = 5;
            G_Rumble_Low_Freq_Value = 0.4f;
            G_Rumble_High_Freq_Value = 0.5f;

        }

        private void Rumble_Shoot_Rifle()
        {
            G_Rumble_FrameCountDown = 4;
            G_Rumble_Low_Freq_Value = 0.47f;
            G_Rumble_High_Freq_Value = 0.67f;
        }
        private void Rumble_Shoot_Pistol()
        {
            G_Rumble_FrameCountDown = 2;
            G_Rumble_Low_Freq_Value = 0.47f;
            G_Rumble_High_Freq_Value = 0.47f;
        }
        private void Rumble_Shoot_Shotgun()
        {
            G_Rumble_FrameCountDown = 6;
            G_Rumble_Low_Freq_Value = 0.37f;
            G_Rumble_High_Freq_Value = 0.37f;
        }
        private void Rumble_Player_Hurt()
        {
            G_Rumble_FrameCountDown = 3;
            G_Rumble_Low_Freq_Value = 0.693f;
            G_Rumble_High_Freq_Value = 0.393f;
        }
        private void Rumble_Jetpack()
        {
            G_Rumble_FrameCountDown = 5;
            G_Rumble_Low_Freq_Value = 0.12f;
            G_Rumble_High_Freq_Value = 0.12f;
        }

        /// <summary>
        /// Clears the stored values as well as the motors, so Update_Rumble keeps calling this
        /// every frame while idle.
        /// </summary>
        private void Rumble_Stop()
        {
            G_Rumble_FrameCountDown = 0;
            G_Rumble_Low_Freq_Value = 0f;
            G_Rumble_High_Freq_Value = 0f;
            GamePad.SetVibration(Player_Controller_Index, 0f, 0f);

        }

        
#endregion
        #region " SHOOT "
        private void Player_Weapon_Pistol_Shoot()
        {
            Random rnd;

            // Firing is blocked during a reload or while recoil is still above 0.
            if (Player_Weapon_Reloading > 0 || Player_Weapon_Recoil > 0) return;
           

            // An empty magazine fires nothing and sets Reloading to 1. Update_Player then refills
            // from cartridges on its next update.
            if (Player_Weapon_Ammo_Pistol <= 0)
            {
                Player_Weapon_Reloading = 1;
                return;
            }
            Player_Weapon_Recoil = 1;
            rnd = new System.Random();
            Player_Muzzle_Flashing = 1.0f;
            Rumble_Shoot_Pistol();
            GameAudio.Play(Audio.WEAPON_PISTOL);
            Player_Weapon_Ammo_Pistol -= 1;
            // If the count goes below zero, one cartridge is spent to refill the magazine to 10.
            // With no cartridges left, the count stays at 0.
            if (Player_Weapon_Ammo_Pistol < 0) 
            {
                Player_Weapon_Ammo_Pistol_Cartridge -= 1;
                if (Player_Weapon_Ammo_Pistol_Cartridge < 0) 
                { Player_Weapon_Ammo_Pistol_Cartridge = 0; } 
                else
                { Player_Weapon_Ammo_Pistol = 10; }

            }
            Create_A_Particle_Bullet_Player(C_PISTOL_DAMAGE);


            

        }
        private void Player_Weapon_Shotgun_Shoot()
        {
            Random rnd;

            if (Player_Weapon_Reloading > 0 || Player_Weapon_Recoil > 0) return;


            // An empty shotgun magazine starts the reload, and Update_Player refills it in
            // 10-round magazines.
            if (Player_Weapon_Ammo_Shotgun <= 0)
            {
                Player_Weapon_Reloading = 1;
                return;
            }
            Player_Weapon_Recoil = 1;
            rnd = new System.Random();
            Player_Muzzle_Flashing = 1.0f;
            Rumble_Shoot_Shotgun();
            GameAudio.Play(Audio.WEAPON_SHOTGUN);
            Player_Weapon_Ammo_Shotgun -= 1;
            // Below zero, one cartridge is spent to refill to 10, and cartridges are clamped at 0.
            if (Player_Weapon_Ammo_Shotgun < 0) 
            {
                Player_Weapon_Ammo_Shotgun_Cartridge -= 1;
                if (Player_Weapon_Ammo_Shotgun_Cartridge < 0)
                { Player_Weapon_Ammo_Shotgun_Cartridge = 0; }
                else
                { Player_Weapon_Ammo_Shotgun = 10; } 
            }
            Create_A_Particle_Bullet_Player(C_SHOTGUN_DAMAGE);
        }

        private void Player_Weapon_Rifle_Shoot()
        {
            Random rnd;

            if (Player_Weapon_Reloading > 0 || Player_Weapon_Recoil > 0) return;

            // An empty rifle magazine starts the reload, and Update_Player refills it in 99-round
            // magazines.
            if (Player_Weapon_Ammo_Rifle <= 0)
            {
                Player_Weapon_Reloading = 1;
                return;
            }
            Player_Weapon_Recoil = 1;
            rnd = new System.Random();
            if (G_Random.Next(1000) < 8000)
            {
                Player_Muzzle_Flashing = 1.0f;
            }
            Rumble_Shoot_Rifle();
            GameAudio.Play(Audio.WEAPON_RIFLE);
            Player_Weapon_Ammo_Rifle -= 1;
            // Below zero, one cartridge is spent to refill to 99, and cartridges are clamped at 0.
            if (Player_Weapon_Ammo_Rifle < 0) 
            {
                Player_Weapon_Ammo_Rifle_Cartridge -= 1;
                if (Player_Weapon_Ammo_Rifle_Cartridge < 0) 
                {
                    Player_Weapon_Ammo_Rifle_Cartridge = 0; 
                } 
                else 
                { 
                    Player_Weapon_Ammo_Rifle = 99; 
                } 
            }
            Create_A_Particle_Bullet_Player(C_RIFLE_DAMAGE);
        }
        #endregion
    }




}
