/*
 * Draws the in-game overlay and the world layers. It covers the HUD (ammo ring, pistol reticle,
 * health and stamina bars, radar panel, enemy counter, hint text, start countdown, stage-cleared
 * fade and gestation timers), the player sprite with its death animation and shield, a wrapping
 * parallax background, and the tile layers. Each drawing method opens and closes its own
 * spriteBatch Begin/End pair, and most HUD art is cut from the atlas in Textures[100]. The map
 * layers unpack one integer per cell of Map_Data, one byte per layer. Before tinting,
 * Draw_Map_Layer_0and1 stores a per-block energy with SetBlock_NG, and Get_NRG_ColorValue reads it
 * back. Several draw calls also change game state: HUD hint text, the counter shake, shield and
 * health, and the death animation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;



namespace Blaster
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Draws the health bar as a fill strip and then a 128-pixel frame over it, so the frame
        /// always covers the fill. The fill's source width is Player_Health times 2.4 and its
        /// screen width is half of that. At health 100 that gives a 240-texel source squeezed into
        /// 120 pixels, which sits just inside the frame.
        /// </summary>
        private void Draw_Health_Bar()
        {
            Color HealthColor = Color.White;
            byte Health = (byte)(Player_Health * 2.5f);
            spriteBatch.Begin();
            int HealthValue = (int)(Player_Health * 2.4f);

            // Clamping to 1 keeps the fill's source and destination rectangles at a positive width
            // when health is zero or negative.
            if (HealthValue < 1) HealthValue = 1;

            spriteBatch.Draw(Textures[100], new Rectangle(80, 590, HealthValue / 2, 55), new Rectangle(257, 656, HealthValue, 55), Color.White);
            spriteBatch.Draw(Textures[100], new Rectangle(80, 590, 128, 55), new Rectangle(0, 656, 128, 55), Color.White);

            int HealthPositionX = 8;
            HealthColor.R = 0; HealthColor.B = 0; HealthColor.G = 255;

            int HealthPercent = (int)(Player_Health * 1.25);
            if (HealthPercent < 0) HealthPercent = 1;

            HealthColor.R = (byte)(255 - Health);
            HealthColor.B = 0;
            HealthColor.G = Health;

            HealthColor = Color.Red;
            spriteBatch.End();
        }

        /// <summary>
        /// Builds the per-frame gameplay HUD. It also clears G_HUD_HintText, decays
        /// G_HUD_Baddie_Counter_Shaker and, during the start countdown, scrambles G_Baddies_Count,
        /// so it must run exactly once per frame.
        /// </summary>
        private void Draw_New_HUD()
        {
            // Rifle figures are the default and are replaced for pistol or shotgun, so any other
            // primary weapon, the fist included, shows the rifle's ammo.
            int AmmoCount = (int)Player_Weapon_Ammo_Rifle;
            int CartridgeCount = Player_Weapon_Ammo_Rifle_Cartridge;

            if (Player_Weapon_Primary == WEAPON_PRIMARY_PISTOL)
            {
                AmmoCount = (int)Player_Weapon_Ammo_Pistol;
                CartridgeCount = Player_Weapon_Ammo_Pistol_Cartridge;
            }
            if (Player_Weapon_Primary == WEAPON_PRIMARY_SHOTGUN)
            {
                AmmoCount = (int)Player_Weapon_Ammo_Shotgun;
                CartridgeCount = Player_Weapon_Ammo_Shotgun_Cartridge;
            }

            // The ring has eleven angle steps (i = 0 to 360 in steps of 36), but i = 360 lands on
            // the same spot as i = 0. Capping at 10 lights at most ten distinct slots.
            if (CartridgeCount < 0) CartridgeCount = 0;
            if (CartridgeCount > 10) CartridgeCount = 10;

            spriteBatch.Begin();

            //////////////
            // Draw Cartridge
            spriteBatch.Draw(Textures[100], new Rectangle(1084, 520, 150, 150), new Rectangle(266, 382, 256, 256), Color.White);

            float tx, ty;
            tx = 0;
            ty = 0;
            for (int i = 0; i <= 360; i += 36)
            {
                 // Each slot sits on a 48-pixel circle around (1141, 581), rotated by -148 degrees
                 // so slot 0 starts at a fixed spot on the dial.
                 tx = (float)(Math.Sin(MathHelper.ToRadians(i - 60 - 72 - 16)) * 48.0f);
                 ty = (float)(Math.Cos(MathHelper.ToRadians(i - 60 - 72 - 16)) * 48.0f);

                // Slot k is lit when k is at most CartridgeCount - 1. For example, CartridgeCount
                // 3 lights slots 0, 1 and 2, and 0 lights none.
                if ((i / 36) <= (CartridgeCount - 1))
                {
                    spriteBatch.Draw(Textures[100], new Rectangle(1141 + (int)tx, 581 + (int)ty, 28, 28), new Rectangle(612, 404, 54, 54), Color.White);
                }
            }

            spriteBatch.End();
            ////////////
            // Draw Cartridge Count

            Print_Text(1139, 579, Get_ValueAsText_2digits(AmmoCount), Color.White, 0.25f, 1);

            // Draw Gun Pointer
            Matrix LookingVector = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle, Player_UpDown_Angle, 0.0f);

            // The reticle appears only while aiming with the pistol. Its grey level is
            // Player_Weapon_Aiming times 255, so a value of 1 gives full white.
            if (((Player_Weapon_Aiming != 0) && (Player_Weapon_Primary == WEAPON_PRIMARY_PISTOL)) == true)
            {
                spriteBatch.Begin();
                int textureSize = 64;
                Color AimColor = Color.White;
                AimColor.R = (byte)(Player_Weapon_Aiming  * 255);
                AimColor.G = AimColor.R;
                AimColor.B = AimColor.R;

                // The 64-pixel reticle is centred on (640, 360), shifted by 22 pixels right and 40
                // pixels down.
                spriteBatch.Draw(Textures[100], new Rectangle(640 - textureSize / 2 + 22, 360 - textureSize / 2 + 40, textureSize, textureSize), new Rectangle(512 + 256, 0, 256, 256), AimColor);
                spriteBatch.End();
            }

            ///////////////////
            // HUD STarts Here

            Draw_Health_Bar();

            // These are the top-left corner of the radar panel; Radar_Draw below is centred from
            // them.
            int hud_Start_X = 210;
            int hud_Start_Y = 548;

            spriteBatch.Begin();
            Color RadarOpacity = Color.Gray;
            // The panel is dimmed to grey while a radar ping is counting down and shown at full
            // brightness once G_Radar_PingCountdown reaches zero.
            if (G_Radar_PingCountdown == 0) RadarOpacity = Color.White;

            spriteBatch.Draw(Textures[100], new Rectangle(hud_Start_X, hud_Start_Y, 256, 128), new Rectangle(764, 901, 260, 129), RadarOpacity);


            Color Battery = Color.White;
            byte RemainingBattery;
            // This loop only assigns Battery. The stamina loop below sets Battery again before
            // drawing with it.
            for (int loader = 0; loader < 100; loader += 6)
            {
                if (Player_Weapon_Ammo_Rifle >= loader)
                {
                    Battery = Color.White;
                    RemainingBattery = (byte)(loader * 2.5f);
                    Battery.R = (byte)(255 - RemainingBattery);
                    Battery.G = 0;
                    Battery.B = RemainingBattery;
                }
            }

            // Stamina Bar
            for (int loader = 0; loader < 100; loader += 6)
            {
                // There are 17 five-pixel segments at loader 0, 6, …, 96. Each first gets a dark
                // slot, and a coloured segment is drawn over it if stamina reaches that point.
                // Stamina 0.5 (50) lights loader 0 to 48, which is nine segments.
                spriteBatch.Draw(Textures[100], new Rectangle(210 + loader, 660, 5, 6), new Rectangle(929, 989, 2, 2), Color.DarkSlateGray);

                if ((Player_Stamina * 100) >= loader)
                {
                    Battery = Color.White;
                    // The colour runs from blue on the left to green on the right: at loader 96,
                    // RemainingBattery is 240, so B = 15 and G = 240.
                    RemainingBattery = (byte)(loader * 2.5f);
                    Battery.B = (byte)(255 - RemainingBattery);
                    Battery.R = 0;
                    Battery.G = RemainingBattery;

                    spriteBatch.Draw(Textures[100], new Rectangle(210 + loader, 660, 5, 6), new Rectangle(929, 989, 2, 2), Battery);
                }
            }

            // Enemies Alive Counter
            int hud_ShakerBaddies = (int)(G_HUD_Baddie_Counter_Shaker * 6);
            // This converts the start countdown from frames into sixtieths. It enlarges the
            // enemy-count text while the countdown runs and stays 0 otherwise.
            float StartCountdown_Shake = 0;
            if (GameStarting_Countdown > 0)
            {
                StartCountdown_Shake = GameStarting_Countdown / 60f;
            }

            // The enemy badge grows by six pixels per unit of shaker and shifts back by half that,
            // so it grows around a fixed centre. A shaker of 1 makes it 206 pixels.
            spriteBatch.Draw(Textures[100], new Rectangle(1030 - (hud_ShakerBaddies / 2), 360 - (hud_ShakerBaddies / 2), 200 + hud_ShakerBaddies, 200 + hud_ShakerBaddies), new Rectangle(0, 384, 256, 256), Color.White);

            spriteBatch.End();

            // The radar is centred at (338, 664), the middle of the 256-wide panel and 116 pixels
            // below its top.
            Radar_Draw(hud_Start_X + 128, hud_Start_Y + 100 + 16);

            // The hint blinks on a 45-frame cycle and is visible in two of every three 15-frame
            // slices.
            if ((((G_Frame_Counter / 15) % 3) != 0))
            {
                Print_Text(560, 180, G_HUD_HintText, Color.White, 0.29f, 1, 0);
            }
            // The hint is cleared after every draw, so whatever code sets it must set it again
            // each frame to keep it on screen.
            G_HUD_HintText = "";

            // -1 means no end-of-level sequence is running.
            if (Player_EndOfLevel_Anim != -1)
            {
                // The white fade begins after 60 ticks. Its alpha is (anim - 60) × 1.5, so it
                // reaches full opacity at anim 230.
                if (Player_EndOfLevel_Anim > 60) this.Fade_Screen(Color.White, Player_EndOfLevel_Anim - 60, 1.5f);
                // The banner blinks, shown in one of every three 7-frame slices, until anim passes
                // 180. After that it stays on. The single | evaluates both sides.
                if ((((G_Frame_Counter / 7) % 3) == 0) | Player_EndOfLevel_Anim > 60 * 3) {
                    Print_Text(500 - 190 + 80, 260, "STAGE CLEARED", Color.DodgerBlue, 0.6f, 1, 0);
                }
            }


            if (GameStarting_Countdown > 0)
            {
                // Integer division plus one turns frames into a whole-second display, so 119 shows
                // 2 and 59 shows 1.
                Print_Text(612, 300, (GameStarting_Countdown / 60 + 1) + "", Color.LawnGreen, 1.5f, 1, 0);

                // On about 30% of countdown frames, G_Baddies_Count itself is replaced by a random
                // 0–98 (Next's upper bound is exclusive). This gives a slot-machine look but
                // overwrites the stored count.
                if (G_Random.Next(1000) < 300)
                {
                    G_Baddies_Count = G_Random.Next(0, 100 - 1);
                }
            }

            string extendedText = "";
            // This pads single digits to two characters; values over 99 print in full.
            if (G_Baddies_Count < 10) extendedText = "0";



            // The x position is multiplied by zero and stays at 1112. The scale grows by 0.2 per
            // unit of shaker plus half the countdown shake.
            Print_Text(1112 - (int)(StartCountdown_Shake * 0), 127, extendedText + G_Baddies_Count, Color.GhostWhite, 0.3f + (G_HUD_Baddie_Counter_Shaker * 0.2f) + (StartCountdown_Shake / 2), 1, 0);

            if (G_HUD_Baddie_Counter_Shaker > 0)
            {
                // The shake decays by 0.05 per frame and never goes below zero, so a shake of 1
                // settles after 20 frames.
                G_HUD_Baddie_Counter_Shaker -= 0.05f;
                if (G_HUD_Baddie_Counter_Shaker < 0) G_HUD_Baddie_Counter_Shaker = 0;
            }

            // Show Gestion Mode

            if (G_Game_Mode == GAME_MODE_GESTATION)
            {
                // The countdown is enlarged by 0.25 once it drops below 30 × 60 ticks, which warns
                // that time is short.
                float Size_Boost = 0;
                if (G_GestationMode_Countdown < 30 * 60) Size_Boost = 0.25f;
                Print_Text(560, 80, Convert_To_Counter(G_GestationMode_Countdown), Color.Red, 0.5f + Size_Boost, 1);
                Print_Text(520, 80, Convert_To_Counter(G_GestationMode_Countup), Color.PowderBlue, 0.5f, 1);
            }
        }

        /// <summary>
        /// Formats a tick count as hour:minute:second text. Hours and minutes are zero-padded to
        /// two digits; the last field is the leftover ticks divided by 6 with no padding. For
        /// example, 1850 gives hours 0, minutes 30, leftover 50, and 50 / 6 = 8, so the result is
        /// "00:30:8".
        /// </summary>
        private string Convert_To_Counter(int counter)
        {
            string text = "";
            string hour = "0";
            string min = "0";
            string sec = "";

            var hours = counter / 3600;
            if (hours < 10)
            {
                hour = hour + hours;
            }
            else
            {
                hour = hours + "";
            }

            var minutes = (counter / 60) - (hours * 60);
            if (minutes < 10)
            {
                min = min + minutes;
            }
            else
            {
                min = minutes + "";
            }

            var seconds = ((counter - (hours * 60 * 60)) - (minutes * 60)) / 6;
            if (seconds < 10)
            {
                sec = sec + seconds;
            }
            else
            {
                sec = seconds + "";
            }

            text = hour + ":" + min + ":" + sec;

            return text;
        }

        /// <summary>
        /// Covers the whole screen with a 2×2 atlas texel stretched to full size. Its alpha is
        /// CountUp × FadeSpeed, clamped to 0–255.
        /// </summary>
        private void Fade_Screen(Color Col, float CountUp, float FadeSpeed)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);

            int FadeValue = (int)(CountUp * FadeSpeed);
            if (FadeValue < 0) FadeValue = 0; if (FadeValue > 255) FadeValue = 255;
            Col.A = (byte)(FadeValue);
            // XNA's BlendState.AlphaBlend expects premultiplied colour, so the RGB values are
            // scaled by the alpha. White at alpha 128 becomes (128, 128, 128, 128).
            Col.R = (byte)(FadeValue * Col.R / 255f);
            Col.G = (byte)(FadeValue * Col.G / 255f);
            Col.B = (byte)(FadeValue * Col.B / 255f);
            spriteBatch.Draw(Textures[100], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), new Rectangle(929, 989, 2, 2), Col);

            spriteBatch.End();
        }

        /// <summary>
        /// Picking the editor HUD with &gt;= relies on every editor state constant being numbered
        /// at or above GAME_STATE_EDITOR.
        /// </summary>
        private void Draw_HUD()
        {

            if (Game_State >= GAME_STATE_EDITOR)
            {
                Draw_Editor_HUD();
            }
            else
            {
                Draw_New_HUD();
            }
        }


        /// <summary>
        /// Clamps to 00–99 and pads to two digits: -3 gives "00", 7 gives "07" and 150 gives "99".
        /// </summary>
        private string Get_ValueAsText_2digits(int Value)
        {
            string _s = "";
            if (Value < 0) return "00";

            _s = "" + Value;
            if (Value < 10)
            {
                    return "0" + _s;
            }

            if (Value > 99) return "99";
            return _s;
        }

        /// <summary>
        /// Left-pads with zeros to five characters: 42 gives "00042". Scores of 10000 or more are
        /// returned unchanged, so 123456 stays six digits.
        /// </summary>
        private string Get_ScoreAsText(int Score)
        {
            string _s = "";
            string _s1 = "";
            _s = "" + Score;
            if (Score < 10)
            {
                _s1 = "0000";
            }
            else
                if (Score < 100)
                {
                    _s1 = "000";
                }
                else
                    if (Score < 1000)
                    {
                        _s1 = "00";
                    }
                    else
                        if (Score < 10000)
                        {
                            _s1 = "0";
                        }

            return _s1 + _s;
        }


        /// <summary>
        /// The player is drawn before the baddies, so baddies overlap the player sprite.
        /// </summary>
        private void Draw_Characters()
        {
            Draw_Player();
            Draw_Baddies();
        }
        /// <summary>
        /// Runs the death sequence. Every fourth frame it advances Player_Death_Anim. While the
        /// animation is below 30, it rumbles every eighth frame, switching to direction 0 and
        /// action 1 on multiples of 16. Once it reaches 31, it rewinds to 5 and moves Game_State to
        /// GAME_STATE_GAME_PLAYER_DIED.
        /// </summary>
        private void Draw_Player_Death()
        {
            if ((G_Frame_Counter % 4) == 0)
            {
                Player_Death_Anim += 1;

                if ((Player_Death_Anim < 5 + 25) & ((G_Frame_Counter % 8) == 0))
                {
                    float Gamepad_Direction = 1;
                    
                    float Gamepad_Action = 0;
                    if ((G_Frame_Counter % 16) == 0)
                    {
                        Gamepad_Direction = 0;
                        Gamepad_Action = 1;
                    }
                    this.Rumble_Player_Dying(Gamepad_Direction, Gamepad_Action);
                }

                if (Player_Death_Anim >= 5 + 25 + 1)
                {
                    Player_Death_Anim = 5;
                    Game_State = GAME_STATE_GAME_PLAYER_DIED;
                }                
            }

            // The sheet frame is anim + 5 in a 12-column grid of 96-pixel cells. Anim 10 gives
            // frame 15, which is column 3, row 1.
            int directionCorrection = 5;

            SpriteEffects ssEffects = SpriteEffects.None;
            if (Player_Direction_X > 0) ssEffects = SpriteEffects.FlipHorizontally;

            // Screen position is world position minus the map scroll origin. The same conversion
            // is used for every player layer.
            int light_Player_X = (int)(Player_X) - G_Map_Draw_Start_X;
            int light_Player_Y = (int)(Player_Y) - G_Map_Draw_Start_Y;

            int some = (Player_Death_Anim + directionCorrection) % 12;
            int some1 = (Player_Death_Anim + directionCorrection) / 12;
            
            spriteBatch.Begin();
            // The origin (48, 96) is the bottom centre of the cell, so Player_X and Player_Y mark
            // the feet.
            spriteBatch.Draw(Textures[4], new Rectangle(light_Player_X, light_Player_Y, 96, 96), new Rectangle(some * 96, some1 * 96, 96, 96), Color.White, 0, new Vector2(48, 96), ssEffects, 0);
            spriteBatch.End();
        }

        /// <summary>
        /// When a death animation is active (anything above -1), it replaces normal drawing.
        /// Otherwise the shield is drawn first so it sits behind the legs and body.
        /// </summary>
        private void Draw_Player()
        {

            if (Player_Death_Anim > -1)
            {
                Draw_Player_Death();
                return;
            }

            Draw_Player_Shield();

            int directionCorrection = 0;
            SpriteEffects ssEffects = SpriteEffects.None;
            if (Player_Direction_X > 0) ssEffects = SpriteEffects.FlipHorizontally;

            int light_Player_X = (int)(Player_X) - G_Map_Draw_Start_X;
            int light_Player_Y = (int)(Player_Y) - G_Map_Draw_Start_Y;

            int some = ((int)Player_Anim_Walk_Frame + directionCorrection) % 16;
            int some1 = ((int)Player_Anim_Walk_Frame + directionCorrection) / 16;


            int WalkingWooble = 0;

            // Counts consecutive airborne frames. The timer also resets while the start countdown
            // runs. After more than seven airborne frames, a fall pose is chosen: (2, 3) when
            // falling at Y velocity 8 or more, and (3, 3) otherwise.
            if (Player_OnGround == 0 & GameStarting_Countdown <= 0)
            {
                G_Player_OnGround_Timer++;

                if (G_Player_OnGround_Timer > 7)
                {
                    if (Player_Velocity.Y >= 8)
                    {
                        some = 2;
                        some1 = 3;
                        WalkingWooble = Player_Direction_X * 16;
                    }
                    else
                    {
                        some = 3;
                        some1 = 3;
                        WalkingWooble = Player_Direction_X * 16;
                    }
                }
            }
            else
            {
                G_Player_OnGround_Timer = 0;
            }

            spriteBatch.Begin();


            // Draw Legs
            spriteBatch.Draw(Textures[15], new Rectangle(light_Player_X, light_Player_Y, 48, 48), new Rectangle(512 + 192, 0, 64, 64), Color.White, Player_Facing_Angle, new Vector2(32, 32), ssEffects, 0);

            // Draw body

            int body_NewAnimation = ((G_Frame_Counter / 2) % 16);
            if (Player_Velocity.Length() <= 0) body_NewAnimation = 0;



            some = body_NewAnimation % 16;
            some1 = body_NewAnimation / 16;


            // Flipping is cleared for the body because facing is handled by the
            // Player_Facing_Angle rotation around the centre (32, 32).
            ssEffects = SpriteEffects.None;
            spriteBatch.Draw(Textures[5], new Rectangle(light_Player_X, light_Player_Y, 64, 64), new Rectangle(some * 64, some1 * 64, 64, 64), Color.White, Player_Facing_Angle, new Vector2(32, 32), ssEffects, 0);

            // Draw Weapon
            if (Player_Weapon_Primary != WEAPON_PRIMARY_FIST)
            {
                // The gun angle is capped at 0.28 radians upward. Below, it is mirrored when
                // facing left.
                float j = Player_Gun_Angle;

                if (j > 0.280) j = 0.280f;

                int grabbedAnimation = 0;
                

                // The rifle frame follows the walk frame. The pistol uses frame 60, or 60 plus the
                // walk frame when the gun is level. The airborne wobble forces frame 0.
                if (Player_Weapon_Primary == WEAPON_PRIMARY_RIFLE)
                {
                    grabbedAnimation = (int)(Player_Anim_Walk_Frame + directionCorrection);
                }

                if (Player_Weapon_Primary == WEAPON_PRIMARY_PISTOL)
                {
                    grabbedAnimation = 60;
                    if (Player_Gun_Angle == 0)
                    {
                        grabbedAnimation = 60 + (int)(Player_Anim_Walk_Frame + directionCorrection);
                    }
                }
                
                
                if (WalkingWooble != 0) grabbedAnimation = 0;

                // Draw Torso, Arm
                light_Player_X += WalkingWooble;


                some = grabbedAnimation % 16;
                some1 = grabbedAnimation / 16;

                if (Player_Direction_X < 0)
                {
                    if (WalkingWooble != 0) light_Player_X += -2;
                    j = -j;
                }
            }
            spriteBatch.End();

        }

        /// <summary>
        /// Also works as the shield's timer. On every draw while the shield is up, it drains 0.1
        /// shield and heals 2 health, plus 2 more for each of the 25, 50 and 75 thresholds passed,
        /// with health capped at 100. A shield of 60 heals 6 per call, so the rate depends on it
        /// being called once per frame.
        /// </summary>
        private void Draw_Player_Shield()
        {
            if (Player_Shield <= 0) return;
            else
            {
                Player_Shield -= 0.1f;
                Player_Health += 2f;

                if (Player_Shield > 75) Player_Health += 2f;
                if (Player_Shield > 50) Player_Health += 2f;
                if (Player_Shield > 25) Player_Health += 2f;

                if (Player_Health > 100) Player_Health = 100;
            }

            SpriteEffects ssEffects = SpriteEffects.None;
            if (Player_Direction_X > 0) ssEffects = SpriteEffects.FlipHorizontally;

            Color shieldColor = Color.White;
            shieldColor.R = 255;
            shieldColor.G = 255;
            // Blue falls as the shield rises: 100 gives blue 0 (yellow), and a weak shield tends
            // toward white.
            shieldColor.B = (byte)(255 - (Player_Shield * 2.55f));
                        

            // Animation slows as the shield weakens: a frame step of 3 at 75 and above, 4 below
            // 75, and 5 below 50.
            int FrameSpeed = 3;
            if (Player_Shield < 75) FrameSpeed = 4;
            if (Player_Shield < 50) {
                FrameSpeed = 5;
            }
            if (Player_Shield < 25) FrameSpeed = 5;
            // Indexes 16 frames laid out as 8 columns × 2 rows of 128-pixel cells, starting 128
            // texels down the sheet.
            int some1 = (((G_Frame_Counter * 2) / FrameSpeed));
            int some = (some1 % 16) % 8;
            some1 = (some1 % 16) / 8;


            int light_Player_X = (int)(Player_X) - G_Map_Draw_Start_X;
            int light_Player_Y = (int)(Player_Y) - G_Map_Draw_Start_Y;

            spriteBatch.Begin();
            // The size is shield/2 + 78, so a full shield draws at 128 pixels and a spent one at
            // 78. The origin's Y, 256 - size, keeps the sprite anchored as it shrinks.
            int sizeXY = ((int)(Player_Shield/2)) + (128 - 50);
            int baseLineY = (128 * 2) - sizeXY;

            // The horizontal origin is 80 texels from the left when facing left and 48 texels when
            // facing right, so the flipped art stays centred on the player.
            if (Player_Direction_X < 0)
            {
                spriteBatch.Draw(Textures[15], new Rectangle(light_Player_X, light_Player_Y, sizeXY, sizeXY), new Rectangle(some * 128, 128 + some1 * 128, 128, 128), shieldColor, 0, new Vector2(128 - 80, baseLineY), ssEffects, 0);
            }
            else
            {
                spriteBatch.Draw(Textures[15], new Rectangle(light_Player_X, light_Player_Y, sizeXY, sizeXY), new Rectangle(some * 128, 128 + some1 * 128, 128, 128), shieldColor, 0, new Vector2(128-48, baseLineY), ssEffects, 0);
            }

            spriteBatch.End();
        }


        /// <summary>
        /// Scrolls the background at one sixth of the player's X, wrapped modulo 1281. It is split
        /// into two draws so the image wraps without a seam. With Player_X 1200, quarterX is 200:
        /// texture X 200 onward fills the left of the screen, and texture X 0–200 fills the last
        /// 200 pixels on the right.
        /// </summary>
        private void Draw_Background()
        {
            int quarterX = (int)(Player_X / 6.0f);
            quarterX %= (768+512+1);

            spriteBatch.Begin();

            Color newColor = Color.DarkGray;
            spriteBatch.Draw(Textures[Surface_BkGround_1 + G_GraphicsSet_InUse], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL - quarterX, SCREEN_HEIGHT_ACTUAL), new Rectangle(quarterX, 0, SCREEN_WIDTH_ACTUAL - quarterX, SCREEN_HEIGHT_ACTUAL), newColor);
            spriteBatch.Draw(Textures[Surface_BkGround_1 + G_GraphicsSet_InUse], new Rectangle(SCREEN_WIDTH_ACTUAL - quarterX, 0, quarterX, SCREEN_HEIGHT_ACTUAL), new Rectangle(0, 0, quarterX, SCREEN_HEIGHT_ACTUAL), newColor);


            quarterX = (int)(Player_X / 3.0f);
            quarterX %= (768 + 512 + 1);
            
            spriteBatch.End();
        }

        /// <summary>
        /// Turns a block's stored energy (0–127) into a grey tint: 127 gives white and 64 about
        /// half brightness. Alpha is reset to 255 because multiplying a Color by a float scales
        /// alpha too.
        /// </summary>
        private Color Get_NRG_ColorValue(int Block_Location_x, int Block_Location_y)
        {
            // Spot Light
            float Energy_Level = this.GetBlock_NG(Block_Location_x * C_MAP_BLOCK_SIZE, Block_Location_y * C_MAP_BLOCK_SIZE) / 127.0f;
            Color Light_Color = Color.White;
            Light_Color *= Energy_Level;
            Light_Color.A = 255;
            return Light_Color;
        }
        /// <summary>
        /// Draws the visible window of the back layer (bits 8–15), the middle-ground layer (bits
        /// 0–7) and pickups (bits 24–31), in that order, so pickups appear on top. The window
        /// starts at the scroll origin times ScalePosition. offset_x and offset_y shift each tile
        /// by the scroll's remainder within a block.
        /// </summary>
        private void Draw_Map_Layer_0and1(float ScalePosition)
        {
            int player_Middle_X = (int)(G_Map_Draw_Start_X * ScalePosition);
            int player_Middle_Y = (int)(G_Map_Draw_Start_Y * ScalePosition);
            
            long Map_Tile_Number = 0;
            int tile_offset_x = 0;
            int tile_offset_y = 0;

            int Map_Tile_Number_x = player_Middle_X / C_MAP_BLOCK_SIZE;
            int Map_Tile_Number_y = player_Middle_Y / C_MAP_BLOCK_SIZE;                        

            int offset_x = (player_Middle_X % C_MAP_BLOCK_SIZE);
            int offset_y = (player_Middle_Y % C_MAP_BLOCK_SIZE);

            int block_x = 0;
            int block_y = 0;
            Color clr_Lighting = Color.White;

            float Distance_FromPlayer_Percent = 0;
            int Block_Energy = 0;

            // This is the lighting radius in world pixels. Blocks farther away get the minimum
            // level.
            float DistanceMax = 1056f;

            for (tile_offset_y = 0; tile_offset_y <= G_MAP_Y_PlusOneScreen; tile_offset_y++)
            {
                for (tile_offset_x = 0; tile_offset_x <= G_MAP_X_PlusOneScreen; tile_offset_x++)
                {

                    block_x = Map_Tile_Number_x + tile_offset_x;
                    // Clamping to the 400 × 240 map means window cells beyond an edge repeat the
                    // edge block instead of indexing outside Map_Data.
                    if (block_x < 0) block_x = 0;
                    if (block_x > 399) block_x = 399;
                    
                    block_y = Map_Tile_Number_y + tile_offset_y;
                    if (block_y < 0) block_y = 0;
                    if (block_y > 239) block_y = 239;
                    
                    Map_Tile_Number = (int)Map_Data[block_x, block_y];                    

                    // Spot Light
                    Vector2 dist_playerToBlock = new Vector2((float)block_x * C_MAP_BLOCK_SIZE - Player_X, (float)block_y * C_MAP_BLOCK_SIZE - Player_Y);
                    Distance_FromPlayer_Percent = dist_playerToBlock.Length();
                    
                    if (Distance_FromPlayer_Percent < DistanceMax)
                    {
                        Block_Energy = GetBlock_NG(block_x * C_MAP_BLOCK_SIZE, block_y * C_MAP_BLOCK_SIZE);

                        if (Game_State == GAME_STATE_GAME_RUNNING)
                        {
                            // While the game is running, brightness falls linearly with distance:
                            // 0 at the player and 0.5 at 528 pixels.
                            Distance_FromPlayer_Percent = 1 - (Distance_FromPlayer_Percent / DistanceMax);
                        }
                    }
                    else
                    {
                        Distance_FromPlayer_Percent = 0f;
                    }

                    // This keeps the level between one eighth and full.
                    if (Distance_FromPlayer_Percent < (1/8f)) Distance_FromPlayer_Percent = (1 / 8f);
                    if (Distance_FromPlayer_Percent > 1) Distance_FromPlayer_Percent = 1;

                    
                    Vector2 customlight = new Vector2(0, 0);

                    if (Game_State != GAME_STATE_GAME_RUNNING) Distance_FromPlayer_Percent = 1f;

                    // Because the level is set to 1 just before it is stored, every visible block
                    // is given energy 127 and tinted full white by Get_NRG_ColorValue.
                    Distance_FromPlayer_Percent = 1f;
                    SetBlock_NG(block_x * C_MAP_BLOCK_SIZE, block_y * C_MAP_BLOCK_SIZE, (int)((Distance_FromPlayer_Percent) * 127));

                    
                    
                    clr_Lighting = Get_NRG_ColorValue(block_x, block_y);

                    // The cell was read through an int cast, so shifting and masking isolates the
                    // byte for this layer. Zero means empty.
                    Map_Tile_Number >>= 8;
                    Map_Tile_Number &= 255;
                    
                    if (Map_Tile_Number != 0)
                    {
                         Draw_A_Block((int)Map_Tile_Number, tile_offset_x * C_MAP_BLOCK_SIZE - offset_x, tile_offset_y * C_MAP_BLOCK_SIZE - offset_y, clr_Lighting, 0);
                    }                   
                    // The cell is read again because Map_Tile_Number was shifted above. Each
                    // layer's byte is taken from a fresh copy.
                    Map_Tile_Number = (int)Map_Data[block_x, block_y];                    
                    Map_Tile_Number &= 255;
                    // Middle Ground
                    if (Map_Tile_Number != 0)
                    {
                        Draw_A_Block((int)Map_Tile_Number, tile_offset_x * C_MAP_BLOCK_SIZE - offset_x, tile_offset_y * C_MAP_BLOCK_SIZE - offset_y, clr_Lighting, 1);
                    }

                    Map_Tile_Number = (int)Map_Data[block_x, block_y];                    
                    Map_Tile_Number >>= 24;
                    Map_Tile_Number &= 255;
                    // Pickups
                    if (Map_Tile_Number != 0)
                        Draw_A_PickUp((int)Map_Tile_Number, tile_offset_x * C_MAP_BLOCK_SIZE - offset_x , tile_offset_y * C_MAP_BLOCK_SIZE - offset_y, clr_Lighting, 1);
                }
            }
        }
        /// <summary>
        /// Draws layer 2 from bits 16–23 over the same clamped tile window. With LightOnly 1, only
        /// tile 255 (7 × 32 + 31, the largest byte) is drawn, in untinted white. With LightOnly 0,
        /// every nonzero tile is drawn with its energy tint. Any other LightOnly value draws
        /// nothing.
        /// </summary>
        private void Draw_Map_Layer_2(int LightOnly)
        {
            float ScalePosition = 1f;
            Color clr_Lighting = Color.White;
            int hasPickUpsOrCover = 0;
            int player_Middle_X = (int)(G_Map_Draw_Start_X * ScalePosition);
            int player_Middle_Y = (int)(G_Map_Draw_Start_Y * ScalePosition);
            

            int Map_Tile_Number = 0;
            int tile_offset_x = 0;
            int tile_offset_y = 0;

            int Map_Tile_Number_x = player_Middle_X / C_MAP_BLOCK_SIZE;
            int Map_Tile_Number_y = player_Middle_Y / C_MAP_BLOCK_SIZE;
            
            int offset_x = (player_Middle_X % C_MAP_BLOCK_SIZE);
            int offset_y = (player_Middle_Y % C_MAP_BLOCK_SIZE);


            int block_x = 0;
            int block_y = 0;

            for (tile_offset_y = 0; tile_offset_y <= G_MAP_Y_PlusOneScreen; tile_offset_y++)
            {
                for (tile_offset_x = 0; tile_offset_x <= G_MAP_X_PlusOneScreen; tile_offset_x++)
                {
                    block_x = Map_Tile_Number_x + tile_offset_x;
                    if (block_x < 0) block_x = 0;
                    if (block_x > 399) block_x = 399;
                    
                    block_y = Map_Tile_Number_y + tile_offset_y;
                    if (block_y < 0) block_y = 0;
                    if (block_y > 239) block_y = 239; 

                    Map_Tile_Number = (int)Map_Data[block_x, block_y];
                    Map_Tile_Number >>= 16;
                    Map_Tile_Number &= 255;


                    if (Map_Tile_Number != 0)
                    {
                        clr_Lighting = Get_NRG_ColorValue(block_x, block_y);

                        // Since the byte mask caps the value at 255, this test matches tile 255
                        // alone.
                        if ((Map_Tile_Number >= 7*32 + 31) & (LightOnly == 1))
                        {
                            Draw_A_Block(Map_Tile_Number, tile_offset_x * C_MAP_BLOCK_SIZE - offset_x, tile_offset_y * C_MAP_BLOCK_SIZE - offset_y, Color.White, 2);

                        }
                        else
                            if (LightOnly == 0)
                            {
                                Draw_A_Block(Map_Tile_Number, tile_offset_x * C_MAP_BLOCK_SIZE - offset_x, tile_offset_y * C_MAP_BLOCK_SIZE - offset_y, clr_Lighting, 2);
                            }
                    }
                }
            }
        }
    }
}
