/*
 * Draws the per-state screens and HUD pieces for Game1, and keeps the radar blip list. The level
 * briefing, the outro storyboard and the loading screen each change shared counters while drawing,
 * so their animation moves forward once per call. G_Frame_Counter drives the pulsing colours,
 * sprite-sheet frame cycling and bobbing, but it is only read here. Radar blips live in
 * G_Radar_Values, with Z as brightness and -1 marking a free slot. Radar_SetData fills slots,
 * Radar_Draw rotates, draws and fades them, and Radar_ClearData empties them all.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Game_Rendering

        /// <summary>
        /// Clears the screen, stretches texture 103 over the whole screen, then types out the
        /// briefing for G_GameLevel one character per call. Each briefing row is padded to 31
        /// characters, which matches the wrap width used below. If no block matches the level, Str
        /// stays empty, and the start prompt appears at once with no text.
        /// </summary>
        private void Draw_GAME_STATE_GAME_INTRO()
        {
            GraphicsDevice.Clear(Color.Black);


            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(Textures[103], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), Color.White);
            spriteBatch.End();

            

            // The counter goes up by 2 and is halved below, so each call reveals exactly one more
            // character.
            G_IntroAnim_Counter += 2;
            string Str = "";

            if (G_GameLevel == 1)
            {
                Str = "";
                Str += "COMMUNICATION LOST WITH MINING ";
                Str += "STATION - ALPHA OMEGA 12 IN    ";
                Str += "QUADMAR SYSTEM. THERE WERE     ";
                Str += "BROKEN REPORTS OF SOME SORT OF ";
                Str += "ALIEN CREATURES.               ";
                Str += "                               ";
                Str += "INVESTIGATE THE SITUATION AND  ";
                Str += "REPORT BACK.                   ";
            }

            if (G_GameLevel == 2)
            {
                Str = "";
                Str += "CONTACT LOST WITH COMMUNICATION";
                Str += "STATION IN QUADMAR SYSTEM.     ";
                Str += "WE BELIEVE IT TO BE THE UNKNOWN";
                Str += "CREATURES THAT INFESTED ALPHA  ";
                Str += "OMEGA 12.                      ";
                Str += "                               ";
                Str += "                               ";
                Str += "KILL ANY CREATURES FOUND.      ";
            }

            if (G_GameLevel == 3)
            {
                Str = "";
                Str += "ORBITAL RESEARCH STATION IN    ";
                Str += "TROUBLE. THEY WERE             ";
                Str += "INVESTIGATING THE RECENT       ";
                Str += "OUTBREAK OF CREATURES.         ";
                Str += "SOME OF THESE MAY HAVE GOT     ";
                Str += "LOOSE AND INFESTED THE RESEARCH";
                Str += "STATION. CLEAR STATION.        ";
            }

            if (G_GameLevel == 4)
            {
                Str = "";
                Str += "THE POWER STATION ON THE PLANET";
                Str += "BELOW THE ORBITAL STATION IS   ";
                Str += "INFECTED.                      ";
                Str += "CLEAR THE AREA OUTSIDE.        ";
                Str += "SO WE CAN ENTER THE BUILDING   ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }


            if (G_GameLevel == 5)
            {
                Str = "";
                Str += "KILL EVERY CREATURE.           ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 6)
            {
                Str = "";
                Str += "KILL EVERY CREATURE.           ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 7)
            {
                Str = "";
                Str += "KILL EVERY CREATURE.           ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 8)
            {
                Str = "";
                Str += "CLEAR THE LAND OUTSIDE.        ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 9)
            {
                Str = "";
                Str += "KILL EVERY CREATURE.           ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 10)
            {
                Str = "";
                Str += "KILL EVERY CREATURE.           ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            if (G_GameLevel == 11)
            {
                Str = "";
                Str += "CLEAR THE TUNNEL COMPLEX       ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "                               ";
                Str += "WATCH THE CORNERS              ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }

            // This check runs last, so its text replaces any earlier block whose number equals
            // G_MAX_GAMELEVEL.
            if (G_GameLevel == G_MAX_GAMELEVEL)
            {
                Str = "";
                Str += "THIS LOOKS LIKE THE FINAL NEST ";
                Str += "                               ";
                Str += "CLEAR THE AREA.                ";
                Str += "KILL EVERY LAST ALIEN.         ";
                Str += "GOOD LUCK.                     ";
                Str += "                               ";
                Str += "                               ";
                Str += "GOOD LUCK...                   ";
                Str += "                               ";
            }


            Print_Text(200, 50, "LEVEL: " + G_GameLevel, Color.LightGray, 0.13f, 1, 0);

            int Text_Length = Str.Length;
            int X = 290;
            int Y = 90 * 4;
            int Counter = (G_IntroAnim_Counter) / 2;

            // The check is strictly greater, so the prompt appears one call after the last letter
            // is shown. Counter is clamped so the loop never indexes past the string.
            if (Counter > Text_Length)
            {
                Counter = Text_Length;
                Print_Text(284, 550, "PRESS a  TO START MISSION", Color.Yellow, 0.45f, 1, 1);
            }

            Color CStart = Color.Cyan;
            Color CEnd = Color.BlueViolet;

            Color CTemp = CStart;

            // Every revealed letter is drawn again on each call. The newest one (i == Counter - 1)
            // is tinted BlueViolet and acts as a cursor.
            for (int i = 0; i < Counter; i++)
            {
                CTemp = CStart;

                if (i == Counter - 1)
                {
                    CTemp = CEnd;
                }

                char Letter = Str.ElementAt(i);

                // The beep plays only while typing is still going, only when the cursor letter is
                // not a space, and only on every fourth frame.
                if ((Counter < Text_Length) && (i == Counter - 1) && Str.Substring(i, 1) != " ")
                {
                    if ((G_Frame_Counter % 4) == 0)
                        GameAudio.Play(Audio.BEEP_2);
                }


                Print_A_Letter(X, Y, "" + Letter, CTemp, 1, 0.195f);

                X = X + 22;

                // X starts at 290 and moves 22 per letter, so after letter 30 it reaches 290 +
                // 22*31 = 972 > 950. That wraps each row at 31 letters, matching the padded
                // briefing lines.
                if (X > (950))
                {
                    X = 290;
                    Y = Y + 32;
                }
            }


        }

        /// <summary>
        /// Plays the outro as a timeline measured in calls: one tick per call, with chunks of 70.
        /// Logo runs for ticks 0-489, takeoff 490-699, leaving the planet 700-1049, leaving
        /// 1050-1189, leaving orbit 1190-1329, and the final scene from 1330 on. Each phase sets
        /// the caption G_IntroAnim_Text, which is printed at the end.
        /// </summary>
        private void Draw_GAME_STATE_GAME_OUTRO()
        {
            int TimePerChunk = 70;

            G_IntroAnim_Counter+=1;

            #region LOGO
            if (G_IntroAnim_Counter < (7 * TimePerChunk))
            {
                G_IntroAnim_Text = "S Y S T E M   O N L I N E";

                // Percentage grows by 1/30 per tick and is passed as the last argument of
                // Draw_StoryBoard_Part, where the other calls pass 1f.
                float Percentage = G_IntroAnim_Counter;

                Percentage = Percentage / 30f;
                Draw_StoryBoard_Part(111, 0, 0, 0, 0, 512, 256, Percentage);

                // From tick 70 on, the right half of texture 111 (x 512) is drawn as well.
                if (G_IntroAnim_Counter >= (1 * TimePerChunk))
                {
                    G_IntroAnim_Text = "PREPARE FOR TAKEOFF";
                    Draw_StoryBoard_Part(111, 0, 0, 512, 0, 512, 256, 1f);
                }


                // The online text appears from tick 210. It is hidden whenever (G_Frame_Counter /
                // 4) % 4 is 0, so it blinks off for 4 frames out of every 16.
                if (G_IntroAnim_Counter >= (3 * TimePerChunk) && ((G_Frame_Counter / 4) % 4) != 0)
                {
                    Print_Text(328, 330, "S Y S T E M   O N L I N E", Color.Green, 0.4f, 1, 0);
                }

            }
            #endregion

            #region TAKEOFF

            if ((G_IntroAnim_Counter >= (7 * TimePerChunk)) && (G_IntroAnim_Counter < (1 * 10 * TimePerChunk)))
            {
                G_IntroAnim_Text = "TAKE OFF";
                Draw_StoryBoard_BackDrop(20);
                Draw_StoryBoard_BackDrop(30);


                if (G_IntroAnim_Counter >= (7 * TimePerChunk))
                {
                    // The vertical climb: Start_Y falls from 256 by one per tick, down to 76 after
                    // 180 ticks (clamped).
                    float Section = G_IntroAnim_Counter - (7 * TimePerChunk);
                    Section = Section / 1f;

                    if (Section > 180f) Section = 180f;

                    float Start_Y = 256f;
                    Start_Y -= Section;


                    // The sideways move starts at tick 560 and adds 2 per tick, clamped at 256.
                    // Start_X goes from 256 to 512, which it reaches at tick 688.
                    Section = G_IntroAnim_Counter - (8 * TimePerChunk);
                    Section = Section * 2f;

                    if (Section < 0f) Section = 0f;
                    if (Section > 256f) Section = 256f;

                    float Start_X = 256f;
                    Start_X += Section;

                    // Index cycles through 8-23, changing every 3 ticks. It is split into a
                    // 4-column grid of 256x128 cells, so only rows 2-5 of texture 112 are used. At
                    // tick 490, for example: 490/3 = 163, 163 % 16 = 3, Index = 11, which gives
                    // column 3, row 2, source (768, 256).
                    int Index = 8 + (G_IntroAnim_Counter / 3) % 16;
                    int PointX = Index % 4;
                    int PointY = Index / 4;

                    // This sheet frame is drawn offset (-80, +100) from the ship position, then
                    // the half-size ship frame 7 is drawn at that position.
                    Draw_StoryBoard_Part(112, (int)Start_X - 80, (int)Start_Y + 100, PointX * 256, PointY * 128, 256, 128, 1f);

                    Draw_StoryBoard_Frame_HalfSize(110, 7, new Vector2(Start_X, Start_Y));
                }
            }
            #endregion

            #region CONGRATS

            if ((G_IntroAnim_Counter >= (1 * 10 * TimePerChunk)) && (G_IntroAnim_Counter < (1 * 15 * TimePerChunk)))
            {
                G_IntroAnim_Text = "LEAVING ALIEN PLANET";


                int PointX;
                // Two layered loops driven by G_Frame_Counter, each changing every 5 frames:
                // frames 4-6, then frames 0-3 of texture 110.
                PointX = 4 + G_Frame_Counter / 5 % 3;
                Draw_StoryBoard_Frame(110, PointX, new Vector2(0f, 0f));
                PointX = G_Frame_Counter / 5 % 4;
                Draw_StoryBoard_Frame(110, PointX, new Vector2(0f, 0f));

                // A vertical bob of up to 7 pixels either way. G_Frame_Counter * 4 degrees repeats
                // every 90 frames. It is applied only to frame 7.
                float Z = (float)(7f * Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 4)));

                int Index = 7;

                Draw_StoryBoard_Frame(110, Index, new Vector2(0f, Z));
            }
            #endregion

            #region LEAVING

            if ((G_IntroAnim_Counter >= (1 * 15 * TimePerChunk)) && (G_IntroAnim_Counter < (1 * 17 * TimePerChunk)))
            {
                G_IntroAnim_Text = "LEAVING";

                Draw_StoryBoard_BackDrop(20);
                Draw_StoryBoard_BackDrop(30);

                // One frame every 5 ticks, capped at 15 (reached at tick 1125). Values 0-7 come
                // from texture 115, and 8-15 become frames 1-8 of texture 116.
                int PointX = (G_IntroAnim_Counter - (1 * 15 * TimePerChunk)) / 5;
                if (PointX > 15) PointX = 15;
                if (PointX <= 7)
                {
                    Draw_StoryBoard_Frame(115, PointX, new Vector2(0f, 0f));

                }
                else
                {
                    Draw_StoryBoard_Frame(116, PointX - 7, new Vector2(0f, 0f));
                }


            }

            #endregion

            #region LEAVING_ORBIT

            if ((G_IntroAnim_Counter >= (1 * 17 * TimePerChunk)) && (G_IntroAnim_Counter < (1 * 19 * TimePerChunk)))
            {
                G_IntroAnim_Text = "LEAVING ORBIT";

                Draw_StoryBoard_BackDrop(20);
                Draw_StoryBoard_Part(111, 0, 0, 256, 256, 256, 256, 1f);

                // Same frame stepping as the leaving phase, timed from tick 1190, over backdrop 20
                // and the (256, 256) quadrant of texture 111.
                int PointX = (G_IntroAnim_Counter - (1 * 17 * TimePerChunk)) / 5;
                if (PointX > 15) PointX = 15;
                if (PointX <= 7)
                {
                    Draw_StoryBoard_Frame(115, PointX, new Vector2(0f, 0f));

                }
                else
                {
                    Draw_StoryBoard_Frame(116, PointX - 7, new Vector2(0f, 0f));
                }


            }
            #endregion

            #region ALMOST_SPACE_INVADERS

            // The upper bound is 23000 chunks (1,610,000 ticks), so this looping scene stays up
            // for the rest of the outro.
            if ((G_IntroAnim_Counter >= (19 * TimePerChunk)) && (G_IntroAnim_Counter < (23000 * TimePerChunk)))
            {
                G_IntroAnim_Text = "LEAVING ORBIT";

                Draw_StoryBoard_BackDrop(20);


                int PointX;
                PointX = G_Frame_Counter / 5 % 4;
                Draw_StoryBoard_Frame(110, PointX, new Vector2(0f, 0f));

                float Z = (float)(7f * Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 4)));

                int Index = 7;

                Draw_StoryBoard_Frame(110, Index, new Vector2(0f, Z));


            }
            #endregion

            // From tick 1540 the caption becomes the continue prompt. Before that, the skip hint
            // is shown instead.
            if (G_IntroAnim_Counter >= (1 * 22 * TimePerChunk))
            {
                G_IntroAnim_Text = "P R E S S  a   T O   C O N T I N U E";
            }
            else
            {
                Print_Text(1024, 645, "a  SKIP", Color.Red, 0.3f, 1, 1);
            }

            Print_Text(192, 634, G_IntroAnim_Text, Color.GreenYellow, 0.25f, 1, 1);

        }


        /// <summary>
        /// Draws the loading text at a random offset. Next(1000) returns 0-999, so the else branch
        /// runs and re-rolls the offset on every call. Each axis takes one of 0, 20, ..., 180, so
        /// the text jumps around inside a 180-pixel square.
        /// </summary>
        private void Draw_GAME_STATE_GAME_INIT()
        {

            if (G_Random.Next(1000) > 1000)
            {
            }
            else
            {
                G_Draw_LoadingScreen.X = G_Random.Next(0, 10) * 20;
                G_Draw_LoadingScreen.Y = G_Random.Next(0, 10) * 20;
            }



            GraphicsDevice.Clear(Color.Black);

            Color Col = Color.SkyBlue;

            Print_Text(240 + (int)G_Draw_LoadingScreen.X, 130 + (int)G_Draw_LoadingScreen.Y, "LOADING  ", Col, 0.45f, 1, 0);
            Print_Text(240 + (int)G_Draw_LoadingScreen.X, 200 + (int)G_Draw_LoadingScreen.Y, "PLEASE WAIT", Col, 0.25f, 1, 0);

            // Only incremented here; nothing in these methods reads it.
            G_Draw_LoadingDotsCounter++;
        }


        /// <summary>
        /// Draws the pause menu. The highlighted entry is white and the rest are red, chosen by
        /// G_Menu_SelectedOption. 0 and 1 both highlight RESUME, 2 is music, 3 is controls and 4 is
        /// give up.
        /// </summary>
        private void Draw_GAME_STATE_GAME_PAUSED()
        {
            string Option = "ON";
            // A GameMusicOnOff value of 0 shows OFF; any other value shows ON.
            if (GameAudio.GameMusicOnOff == 0) Option = "OFF";

            spriteBatch.Begin();

            spriteBatch.End();

            Color C01 = Color.Red;
            if (G_Menu_SelectedOption <= 1)  C01 = Color.White;
            

            Color C1 = Color.Red;
            if (G_Menu_SelectedOption== 2)  C1 = Color.White;

            Color C2 = Color.Red;
            if (G_Menu_SelectedOption == 3) C2 = Color.White;

            Color C3 = Color.Red;
            if (G_Menu_SelectedOption == 4) C3 = Color.White;

            Color C4 = Color.Red;
            if (G_Menu_SelectedOption == 5) C4 = Color.White;

            Color C5 = Color.Red;
            if (G_Menu_SelectedOption == 6) C5 = Color.White;
            

            Print_Text(340, 45, "P A U S E D", Color.LightBlue , 0.35f, 1, 0);

            Print_Text(680, 200, "  a  RESUME ", C01, 0.4f, 1, 0);

            Print_Text(680, 280, "  a  MUSIC " + Option, C1, 0.4f, 1, 0);
            Print_Text(680, 360, "  a  CONTROLS", C2, 0.4f, 1, 0);
            Print_Text(680, 440+0, "  x  GIVE UP", C3, 0.4f, 1, 0);


            // The warning shows only while GIVE UP (option 4) is highlighted.
            if (G_Menu_SelectedOption == 4) Print_Text(370, 630, "UNSAVED DATA WILL BE LOST", Color.Yellow, 0.35f, 1, 1);
            
        }

        /// <summary>
        /// Pulses the continue prompt in red. Bright = 0.5 + 0.25 * (1 + sin), which ranges from
        /// 0.5 to 1.0 over 120 frames. That gives R from 127 to 255, with G and B only 2-5.
        /// </summary>
        private void Draw_GAME_STATE_GAME_PLAYER_DIED()
        {
            float Bright = 1f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 3)));
            Bright = Bright * 0.25f;

            Bright = Bright + 0.5f;

            Color RedBright = Color.White;
            RedBright.R = (byte)(Bright * 255f);
            RedBright.G = (byte)(Bright * 5f);
            RedBright.B = (byte)(Bright * 5f);

            if (RedBright == Color.Black) RedBright.R = 1;

            Print_Text(440, 370, "a  TO CONTINUE", RedBright, 0.45f, 1, 0);
        }


        /// <summary>
        /// Same 120-frame red pulse as the death prompt, applied to the larger game-over text.
        /// </summary>
        private void Draw_GAME_STATE_GAME_OVER()
        {
            float Bright = 1f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 3)));
            Bright = Bright * 0.25f;

            Bright = Bright + 0.5f;

            Color RedBright = Color.White;
            RedBright.R = (byte)(Bright * 255f);
            RedBright.G = (byte)(Bright * 5f);
            RedBright.B = (byte)(Bright * 5f);

            if (RedBright == Color.Black) RedBright.R = 1;

            Print_Text(290, 310, "b  GAME OVER b ", RedBright, 0.75f, 1, 1);

        }

        /// <summary>
        /// Redraws the background and map layers 0 and 1 under the completion banner, so the level
        /// stays visible behind it.
        /// </summary>
        private void Draw_GAME_STATE_GAME_ENDOFLEVEL()
        {
            Draw_Background();
            Draw_Map_Layer_0and1(1f);

            Print_Text(390, 310, "LEVEL " + G_GameLevel + " COMPLETE", Color.Goldenrod, 0.5f, 1, 1);

        }

        /// <summary>
        /// Draws the orb HUD from texture 100: an animated 7-frame orb (128-pixel cells, one step
        /// per 5 frames) with score, health and fuel segment columns over it. In each column,
        /// segment i is lit when value * 10 &gt; 10 - i, so lit segments stack up from the bottom
        /// (largest i).
        /// </summary>
        private void Draw_HUD_Orbs()
        {

            spriteBatch.Begin();


            int Block_X = 100;
            int Block_Y = 520;

            int PointX = G_Frame_Counter / 5 % 7;
            spriteBatch.Draw(Textures[100], new Rectangle(Block_X, Block_Y, 128, 128), new Rectangle(128 * PointX, 0, 128, 128), Color.White);

            Color C1 = Color.YellowGreen;

            // Red channel pulses between 0 and 240 every 90 frames, tinting the score segments.
            C1.R = (byte)(120f + 120f * (float)Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 4)));

            // This draw call changes game state: any score above 1000 is reset to 0 here.
            if (Player_Score > 1000) Player_Score = 0;

            // Score is taken on a 0-1 scale over 1000. For example, 350 gives 3.5 > 10 - i, so
            // segments i = 7..10 are lit. Segment 0 would need a score above 1000, which the line
            // above prevents.
            float Score = Player_Score / 1000f;
            for (int i = 0; i <= 10; i++)
            {
                if ((Score * 10f) > (10 - i))
                {
                    spriteBatch.Draw(Textures[100], new Rectangle(Block_X + 30, Block_Y + 15 + i * 8, 64, 8), new Rectangle(896, 982, 64, 20), C1);
                }
            }


            for (int i = 0; i <= 10; i++)
            {
                // Health is scaled by 10/100, so a value of 100 lights segments 1-10 of the
                // narrower column.
                if (((Player_Health * 10) / 100) > (10 - i))
                {
                    spriteBatch.Draw(Textures[100], new Rectangle(Block_X + 6, Block_Y + 41 + i * 4, 32, 8), new Rectangle(896, 982, 64, 20), Color.GreenYellow);
                }
            }

            for (int i = 0; i <= 10; i++)
            {
                // Fuel is multiplied by 10 directly, so this column expects Player_Fuel on a 0-1
                // scale.
                if ((Player_Fuel * 10) > (10 - i))
                {
                    spriteBatch.Draw(Textures[100], new Rectangle(Block_X + 6 + 83, Block_Y + 41 + i * 4, 32, 8), new Rectangle(896, 982, 64, 20), Color.LightGreen);
                }
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the ammo and fuel bars as colour-graded segments, then draws two slices of the
        /// animated orb frame over them. The slices are drawn last so they sit on top of the bars.
        /// </summary>
        private void Draw_HUD_Bars()
        {

            spriteBatch.Begin();

            int Block_X = 100;
            int Block_Y = 520;

            int PointX = G_Frame_Counter / 5 % 7;

            Color C1;

            C1 = Color.Red;

            // Rifle ammo is taken out of 100. Each lit segment shifts from green at the top (i =
            // 0) toward blue at the bottom, by 25 per step.
            float Ammo = Player_Weapon_Ammo_Rifle / 100f;

            for (int i = 0; i <= (10); i++)
            {
                if ((Ammo * 10) > (10 - i))
                {
                    C1 = Color.Black;
                    C1.G = (byte)(255 - i * 25);
                    C1.B = (byte)( i * 25);
                    spriteBatch.Draw(Textures[100], new Rectangle(Block_X - 16, Block_Y + 15 + i * 8, 64, 16), new Rectangle(896, 982, 64, 20), C1);
                }
            }

            // Fuel is used on a 0-1 scale. Its gradient goes from green toward red as i increases.
            float Fuel = Player_Fuel / 1f;
            for (int i = 0; i <= (10); i++)
            {
                if ((Fuel * 10) > (10 - i))
                {
                    C1 = Color.Black;
                    C1.G = (byte)(255 - i * 25);
                    C1.R = (byte)(i * 25);
                    spriteBatch.Draw(Textures[100], new Rectangle(Block_X + 28, Block_Y + 15 + i * 8, 64, 16), new Rectangle(896, 982, 64, 20), C1);
                }
            }


            // Two narrow source strips starting 42 pixels into the current orb frame (54 and 45
            // wide) are squeezed to 44 and 35 pixels, side by side.
            spriteBatch.Draw(Textures[100], new Rectangle(Block_X, Block_Y, 44, 128), new Rectangle(128 * PointX + 32+10, 0, 54, 128), Color.White);
            spriteBatch.Draw(Textures[100], new Rectangle(Block_X + 44, Block_Y, 35, 128), new Rectangle(128 * PointX + 32+10, 0, 45, 128), Color.White);

            spriteBatch.End();
        }

        #region SpectrumAnalyzer

        /// <summary>
        /// Returns the first slot whose Z is exactly -1. When every slot is taken it returns 0, so
        /// a new blip overwrites slot 0.
        /// </summary>
        private int Radar_FindSpace()
        {
            for (int i = 0; i < G_Radar_MAX_Amounts; i++)
            {
                if (G_Radar_Values[i].Z == -1)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Marks every slot free. Apart from this, slots are freed only when Radar_Draw fades them
        /// out.
        /// </summary>
        private void Radar_ClearData()
        {
            for (int i = 0; i < G_Radar_MAX_Amounts; i++)
            {
                G_Radar_Values[i].Z = -1;
            }
        }

        /// <summary>
        /// Adds a blip at full brightness (Z = 1). It does nothing while G_Radar_PingCountdown is
        /// non-zero, so blips are only accepted when that countdown is at 0.
        /// </summary>
        private void Radar_SetData(Vector2 Coords)
        {
            if (G_Radar_PingCountdown != 0) return;

            int i = Radar_FindSpace();

            G_Radar_Values[i].X = Coords.X;
            G_Radar_Values[i].Y = Coords.Y;
            G_Radar_Values[i].Z = 1f;

            // Coords is treated as an offset, and its length is compared with 480 (60 * 8). Only
            // blips inside that range beep.
            if (Coords.Length() < (60 * 8))
            {
                GameAudio.Play(Audio.RADAR_BEEP);
            }
        }
        
        /// <summary>
        /// Draws live blips (Z &gt;= 0) around screen point (ScrX, ScrY). Each offset is negated
        /// and rotated by Player_Facing_Angle. With an angle of 0, (x, y) maps to (-x, -y), so a
        /// blip at (0, 100) lands 100 units above the centre before scaling.
        /// </summary>
        private void Radar_Draw(int ScrX, int ScrY)
        {
            Vector3 V = new Vector3(0f, 0f, 0f);
            Vector3 V2 = new Vector3(0f, 0f, 0f);

            spriteBatch.Begin();

            Color C = Color.White;



            for (int i = 0; i < G_Radar_MAX_Amounts; i++)
            {
                V = G_Radar_Values[i];

                if (V.Z >= 0)
                {

                    V2.X = -V.X * (float)(Math.Cos((Player_Facing_Angle)));
                    V2.X += -V.Y * (float)(Math.Sin((Player_Facing_Angle)));
                    V2.Y = -V.Y * (float)(Math.Cos((Player_Facing_Angle)));
                    V2.Y += -V.X * (float)(-Math.Sin((Player_Facing_Angle)));

                    V2.Z = 0;

                    // Only blips that land above the centre (V2.Y < 0) are drawn and faded. Blips
                    // below keep their brightness unchanged until they rotate above.
                    if (V2.Y < 0)
                    {
                        V2.X = V2.X * G_Radar_ScaleDown;
                        V2.Y = V2.Y * G_Radar_ScaleDown;

                        // After scaling by G_Radar_ScaleDown, only blips within 100 pixels are
                        // drawn. Fading still happens for blips outside that radius.
                        if (V2.Length() < 100)
                        {
                            // All four channels scale with brightness, so a new blip (Z = 1) draws
                            // at 200 and one at Z = 0.5 draws at 100.
                            C.R = (byte)((G_Radar_Values[i].Z) * 200f);
                            C.G = C.R;
                            C.B = C.R;
                            C.A = C.R;

                            spriteBatch.Draw(Textures[151], new Rectangle(ScrX + (int)V2.X - 8, ScrY + (int)V2.Y - 8, 16, 16), new Rectangle(0, 0, 110, 110), C);
                        }
                        // Each draw call lowers Z by G_Radar_Fade_Speed. Once Z reaches 0 or less,
                        // the slot is marked -1 so Radar_FindSpace can reuse it.
                        G_Radar_Values[i].Z = G_Radar_Values[i].Z - G_Radar_Fade_Speed;
                        if (G_Radar_Values[i].Z <= 0) G_Radar_Values[i].Z = -1;
                    }

                }

            }
            spriteBatch.End();
        }

        #endregion
        #endregion
    }
}
