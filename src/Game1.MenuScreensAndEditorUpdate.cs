/*
 * Draws the front-end screens (main menu, controls, credits, level-complete bonus, game-complete
 * scroller, weapon setup) and handles mouse input for the level and baddie editors. The draw
 * methods animate with sine waves of the shared G_Frame_Counter, read in degrees, and read menu
 * and setup selections kept in fields by other code. Sprite drawing sits inside spriteBatch
 * Begin/End pairs opened and closed within the same method, and text goes through Print_Text or
 * Print outside those pairs. Update_Editor turns the mouse position into a map cell and passes it
 * to Paste_A_Block or Paste_Group_Blocks. Those write a packed tile index into Map_Data and set
 * per-block attributes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        void Draw_GAME_STATE_MENU_MAIN()
        {
            // While the menu still needs loading, the init screen is drawn in place of the menu,
            // so none of the menu text below appears that frame.
            if (G_MENU_NeedToLoadMenu == true)
            {
                Draw_GAME_STATE_GAME_INIT();
            }
            else
            {           

            int Backdrop_BounceHeight;
            Backdrop_BounceHeight = (int)(5 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)));
            Backdrop_BounceHeight += 6;

            int Menu_Sway_X;
            Menu_Sway_X = (int)(10 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 5)));

            float Scale_of_Title_Text;
            // Pulses between 0.96 and 1.04 with a period of 90 frames (4 degrees per frame). At
            // frame 22, sin(88°) ≈ 0.999 gives a scale of about 1.04.
            Scale_of_Title_Text = 1.0f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 4)) * 0.04f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null); spriteBatch.End();

            // Turns the player's facing angle by 0.175 degrees on every menu frame, so one full
            // turn takes about 2057 frames.
            Player_Facing_Angle = Player_Facing_Angle + MathHelper.ToRadians(0.175f);

            // Keeps Player_X within 0..12800 while the menu is shown.
            if (Player_X < 0) Player_X = 0;
            if (Player_X > 12800) Player_X = 12800;

            Print_Text(170, 75, "ALIEN", Color.Red, 1.0f, 1, 0);
            // The y offset follows the pulsing scale, so OVERKILL moves down as it grows: scale
            // 1.04 gives 165 + 33 = 198, and scale 0.96 gives 165 + 30 = 195.
            Print_Text(450, 165 + (int)(Scale_of_Title_Text * 32), "OVERKILL", Color.White, Scale_of_Title_Text, 1, 0);

            float Math_Wave_Y;
            Math_Wave_Y = (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)) * 4000);
            Math_Wave_Y = ((float)G_Frame_Counter * 4) % 4000;

            float Math_Wave_prebackdrop = 0;

            Math_Wave_prebackdrop = (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)) * 60);
            float skydrift_X = (float)(Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))) * 48);

            Math_Wave_prebackdrop = ((float)G_Frame_Counter * 2) % 2000;

            int Frames_In_Backdrop_Y = G_Frame_Counter / 2 % 16;
            int Frame_Backdrop_Size_X = 256;
            int Frame_Backdrop_Size_Y = 256;
            int Frame_X1_in_Backdrop = Frames_In_Backdrop_Y % 4 * Frame_Backdrop_Size_X;
            int Frame_Y1_in_Backdrop = Frames_In_Backdrop_Y / 4 * Frame_Backdrop_Size_Y;

            int Menu_Title_Bounce_X;
            Menu_Title_Bounce_X = (int)(5 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 10))) ;

            Menu_Title_Bounce_X = 0;

            string DrawCampaignText;
            DrawCampaignText = "CAMPAIGN";
            // GESTATION replaces CAMPAIGN only when the game mode equals GAME_MODE_GESTATION.
            if (G_Game_Mode == GAME_MODE_GESTATION) DrawCampaignText = "GESTATION";

            string DrawText;
            DrawText = "";

            Color C1;
            Color C2;
            
            Color C3;
            Color C4;
            Color C5;
            Color C6;

            C1 = Color.DarkGray;
            C2 = Color.GreenYellow;

            C3 = C1;
            // Selected options use GreenYellow and the rest use DarkGray. Any value of 1 or less,
            // including 0 and negatives, highlights CAMPAIGN MODE. Only options 1 and 2 set a
            // description line, so for 3 to 5 DrawText stays empty.
            if (G_Menu_SelectedOption <= 1) { C3 = C2; DrawText = "CLEAR SHIPS OF ALIENS, SAVE PROGRESS"; }
            C4 = C1;
            if (G_Menu_SelectedOption == 2) { C4 = C2; DrawText = "STOP THE WAVES OF ALIENS, NO SAVE PROGRESS"; }
            C5 = C1;
            if (G_Menu_SelectedOption == 3) C5 = C2;
            C6 = C1;
            if (G_Menu_SelectedOption == 4) C6 = C2;

            Color C8;
            C8 = C1;
            if (G_Menu_SelectedOption == 5) C8 = C2;

            Color C7;
            C7 = C1;
            if (G_Menu_SelectedOption == 6) C7 = C2;

            // The five entries are laid out at y 370, 450, 530, 580 and 630. They map to options 1
            // to 5, with QUIT GAME using C8 for option 5.
            Print_Text(280, 370, "CAMPAIGN MODE", C3, 0.45f + Menu_Title_Bounce_X / 700, 1, 0);
            Print_Text(280, 450, "GESTATION MODE", C4, 0.45f + Menu_Title_Bounce_X / 700, 1, 0);
            Print_Text(280, 530, "CONTROLS", C5, 0.24f + Menu_Title_Bounce_X / 700, 1, 0);
            Print_Text(280, 580, "CREDITS", C6, 0.24f + Menu_Title_Bounce_X / 700, 1, 0);
            Print_Text(280, 630, "QUIT GAME", C8, 0.20f + Menu_Title_Bounce_X / 700, 1, 0);

            Print_Text(550, 570, DrawText, Color.GreenYellow, 0.2f, 1, 0);

            int Sway_X;
            int Sway_Y;

            Sway_X = (int)((0) * Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))));
            Sway_Y = (int)((20) * Math.Cos(MathHelper.ToRadians((G_Frame_Counter * 2))));
            }
        }

        void Draw_GAME_STATE_MENU_CONTROLS()
        {
            // Clears to black, then stretches texture 102 over the full screen before the option
            // text is printed on top.
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            spriteBatch.Draw(Textures[102], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), Color.White);
            spriteBatch.End();

            int Sway_X;
            int Sway_Y;

            Sway_X = (int)((0) * Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))));
            Sway_Y = (int)((20) * Math.Cos(MathHelper.ToRadians((G_Frame_Counter * 2))));

            int FX_State;
            FX_State = 0;
            // FX_State is 1 for 5 frames out of every 30 (frames 0-4, 30-34, ...), because frame/5
            // cycles through 0..5 and only 0 matches.
            if (G_Frame_Counter / 5 % 6 == 0) FX_State = 1;

            string Rumble_State;
            Rumble_State = "OFF";
            // Any nonzero G_Rumble_PowerOnOff shows ON, and only 0 shows OFF.
            if (G_Rumble_PowerOnOff != 0) Rumble_State = "ON";

            string InvertState;
            InvertState = "NO";
            // A G_Invert_Y_Axis of 0 displays YES, and any other value displays NO.
            if (G_Invert_Y_Axis == 0) InvertState = "YES";

            Print_Text(70, 295, "y  INVERT Y: " + InvertState, Color.White, 0.38f, FX_State, 1);
            Print_Text(70, 365, "x  RUMBLE: " + Rumble_State, Color.White, 0.38f, FX_State, 1);

        }

        void Draw_GAME_STATE_MENU_CREDITS()
        {
            int Backdrop_BounceHeight;
            Backdrop_BounceHeight = (int)(3 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)));
            Backdrop_BounceHeight += 3;

            int Menu_Sway_X;
            Menu_Sway_X = (int)(10 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 5)));

            float Scale_of_Title_Text;
            Scale_of_Title_Text = 1.0f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 4)) * 0.04f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null); spriteBatch.End();

            // Keeps Player_X within 0..12800 on the credits screen.
            if (Player_X < 0) Player_X = 0;
            if (Player_X > 12800) Player_X = 12800;

            Print_Text(100, 120, "P I X E L F O R G E", Color.LawnGreen, 0.8f, 1, 1);

            int Menu_Title_Bounce_X;
            Menu_Title_Bounce_X = (int)(5 * Math.Sin(MathHelper.ToRadians(10 * G_Frame_Counter)));
            Menu_Title_Bounce_X += 5;

            Menu_Title_Bounce_X = 0;

            Color C2;
            Color C3;
            C2 = Color.GreenYellow;
            // Multiplying a Color by 0.75 scales every channel, alpha included, to three quarters,
            // giving a dimmer and partly transparent GreenYellow for the role headings.
            C3 = C2 * 0.75f;

            Print_Text(440, 300, "PROGRAMMING AND SOUND", C3, 0.3f, 1, 0);
            Print_Text(400, 360, "- ALEX MORGAN -", C2, 0.4f + Menu_Title_Bounce_X / 700, 1, 1); 

            Print_Text(450, 490, "GRAPHICS AND MUSIC", C3, 0.3f, 1, 0);
            Print_Text(400, 550, "- SAM TAYLOR -", C2, 0.4f + Menu_Title_Bounce_X / 700, 1, 1);

            int Sway_X;
            int Sway_Y;

            Sway_X = (int)((0 ) * Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))));
            // Sway_Y is 20·cos(2·frame°), so the prompt glyph drawn below bobs between y 518 and
            // 558 over a 180-frame cycle.
            Sway_Y = (int)((20 ) * Math.Cos(MathHelper.ToRadians((G_Frame_Counter * 2))));

            Print_Text(1072 + Sway_X, 538 + Sway_Y, "a", Color.White, 0.85f, 0, 0);
        }

        /// <summary>
        /// Plays a 16-frame animation from a 4x4 sheet of 256x256 cells, drawn unscaled and centred
        /// on screen. Passing true uses texture 108, and false uses 109.
        /// </summary>
        private void Draw_Sun_Anim(bool AliveorDead)
        {
            int TextureID_to_Draw;
            TextureID_to_Draw = 108; // Alive Anim
            if (AliveorDead == false) TextureID_to_Draw = 109; // Death Anim

            int Destination_of_TileSheet_Frame;
            Destination_of_TileSheet_Frame = 256;

                              int Screen_StartX;
                              int Screen_StartY;

                              Screen_StartX = (SCREEN_WIDTH_ACTUAL / 2) - Destination_of_TileSheet_Frame / 2;
                              Screen_StartY = (SCREEN_HEIGHT_ACTUAL / 2) - Destination_of_TileSheet_Frame / 2;

                              int Frames_In_Source_Y;
                              // Advances one cell every 8 frames and wraps after 16, so a full
                              // loop takes 128 frames.
                              Frames_In_Source_Y = G_Frame_Counter / 8 % 16;

                              int Tilesheet_Source_Size_X;
                              int Tilesheet_Source_Size_Y;
                              Tilesheet_Source_Size_X = 256;
                              Tilesheet_Source_Size_Y = 256;

                              int Tilesheet_Source_X;
                              int Tilesheet_Source_Y;
                              // Column is index % 4 and row is index / 4. For G_Frame_Counter 100:
                              // 100/8 = 12, then 12 % 16 = 12, giving source x 0 and y 768.
                              Tilesheet_Source_X = Frames_In_Source_Y % 4 * Tilesheet_Source_Size_X;
                              Tilesheet_Source_Y = Frames_In_Source_Y / 4 * Tilesheet_Source_Size_Y;

                              spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
                              spriteBatch.Draw(Textures[TextureID_to_Draw], new Rectangle(Screen_StartX, Screen_StartY, Destination_of_TileSheet_Frame, Destination_of_TileSheet_Frame), new Rectangle(Tilesheet_Source_X, Tilesheet_Source_Y, 256, 256), Color.White);
                              spriteBatch.End();
        }


        /// <summary>
        /// Layering depends on call order: the background first, then the death-animation sun over
        /// it, then texture 107 over both.
        /// </summary>
        void Draw_Sun_Still_Alive_Screen()
        {
            Draw_Screen_FX1(Surface_BkGround_1, 0); // black background behind...
            Draw_Sun_Anim(false); // Sun Image
            Draw_Screen_FX1(107, 0); // Still Alive Screen Image
        }

        void Draw_GAME_STATE_GAME_ENDOFLEVEL_BONUS()
        {
            int Backdrop_BounceHeight;
            Backdrop_BounceHeight = (int)(3 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)));
            Backdrop_BounceHeight += 3;
            // The clear colour uses Color's 0-255 integer channels. Backdrop_BounceHeight swings
            // 0..6 every 720 frames, so the screen stays near black with a faint blue tint, for
            // example (6, 6, 12) at the peak.
            GraphicsDevice.Clear(new Color(Backdrop_BounceHeight, Backdrop_BounceHeight, Backdrop_BounceHeight * 2));

            int Menu_Sway_X;
            Menu_Sway_X = (int)(10 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 5)));

            float Scale_of_Title_Text;
            Scale_of_Title_Text = 1.0f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 4)) * 0.04f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null); spriteBatch.End();

            if (Player_X < 0) Player_X = 0;
            if (Player_X > 12800) Player_X = 12800;

            // The background and mini map are drawn after the clear and before the text, so the
            // text stays on top.
            Draw_Background();
            Draw_Mini_Map();

            // G_GameLevel is concatenated directly, so level 3 reads LEVEL 3 COMPLETED.
            Print_Text(210, 70, "LEVEL " + G_GameLevel + " COMPLETED", Color.White, 0.8f, 1, 0);

            Print_Text(700, 220, "ALIENS DESTROYED ", Color.Red, 0.3f, 1, 0);
            Print_Text(700, 290, "SHIP CLEARED ", Color.Red, 0.3f, 1, 0);

            Print_Text(450, 600, "PRESS a  TO CONTINUE", Color.GreenYellow, 0.35f, 1, 0);

            int Menu_Title_Bounce_X;
            Menu_Title_Bounce_X = (int)(5 * Math.Sin(MathHelper.ToRadians(10 * G_Frame_Counter)));
            Menu_Title_Bounce_X += 5;
            Menu_Title_Bounce_X = 0;

            Color C2;
            Color C3;
            C2 = Color.GreenYellow;
            C3 = C2 * 0.75f;

            int Sway_X;
            int Sway_Y;

            Sway_X = (int)((0) * Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))));
            Sway_Y = (int)((20) * Math.Cos(MathHelper.ToRadians((G_Frame_Counter * 2))));

            // Sway_X is always 0 and Sway_Y swings ±20, so the "a" at x 1072 only moves
            // vertically.
            Print_Text(1072 + Sway_X, 538 + Sway_Y, "a", Color.White, 0.85f, 0, 0);
        }

        void Draw_GAME_STATE_GAME_COMPLETED()
        {
            int Backdrop_BounceHeight;
            Backdrop_BounceHeight = (int)(3 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 2)));
            Backdrop_BounceHeight += 3;
            GraphicsDevice.Clear(new Color(Backdrop_BounceHeight, Backdrop_BounceHeight, Backdrop_BounceHeight * 2));

            int Menu_Sway_X;
            Menu_Sway_X = (int)(10 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 5)));

            float Scale_of_Title_Text;
            Scale_of_Title_Text = 1.0f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 4)) * 0.04f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null); spriteBatch.End();

            if (Player_X < 0) Player_X = 0;
            if (Player_X > 12800) Player_X = 12800;

            // Draws texture 107, the same image used as the overlay on the still-alive screen,
            // behind the scrolling credits.
            Draw_TextureToScreen(107);

            for (int f = 0; f < G_GameComplete_Text.Length; f++)
            {
                Print_Text(140, (SCREEN_HEIGHT_ACTUAL + (f * 150)) + (int)G_GameComplete_ScrollingText_Ypos, G_GameComplete_Text[f], Color.GreenYellow, 0.6f, 1, 1);
            }

            // Scroll text up
            if (G_GameComplete_ScrollingText_Ypos > -6170) G_GameComplete_ScrollingText_Ypos = G_GameComplete_ScrollingText_Ypos - 1;

            // The scroll moves one pixel per call and stops at -6170. Starting from 0 it runs 6170
            // frames, after which the text stays where it is.
            int Menu_Title_Bounce_X;
            Menu_Title_Bounce_X = (int)(5 * Math.Sin(MathHelper.ToRadians(10 * G_Frame_Counter)));
            Menu_Title_Bounce_X += 5;

            Menu_Title_Bounce_X = 0;

            Color C2;
            Color C3;
            C2 = Color.GreenYellow;
            C3 = C2 * 0.75f;

            int Sway_X;
            int Sway_Y;

            Sway_X = (int)((0) * Math.Sin(MathHelper.ToRadians((G_Frame_Counter * 2))));
            Sway_Y = (int)((20) * Math.Cos(MathHelper.ToRadians((G_Frame_Counter * 2))));

            Print_Text(1072 + Sway_X, 538 + Sway_Y, "b", Color.White, 0.85f, 0, 0);
        }

        void Draw_GAME_STATE_MENU_USERSETUP()
        {
            // The setup screen always shows the weapon selection page. The upgrade page below is
            // drawn only when called directly.
            Draw_GAME_STATE_MENU_USERSETUP_SelectWeapon();
        }
        
        void Draw_GAME_STATE_MENU_USERSETUP_SelectWeapon()
        {
            // G_UserSetup_SelectItem is 1-based here: row f is highlighted when f + 1 equals it.
            int MaxItems = 6;
            Color[] Info = new Color[MaxItems];

            GraphicsDevice.Clear(Color.SlateGray);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            spriteBatch.Draw(Textures[103], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), null, Color.White);

            // The weapon picture comes from a two-column grid of 512x196 cells starting at y 450
            // in texture 104. With a 1-based weapon index W, column is (W-1) % 2 and row is (W-1)
            // / 2, so W = 3 reads (0, 646).
            spriteBatch.Draw(Textures[104], new Rectangle(122 , 240 , 512, 196),new Rectangle(((G_UserSetup_SelectWeapon - 1) % 2) * 512, 450 + (((G_UserSetup_SelectWeapon - 1) / 2) * 196),512,196),Color.White);

            for (int f = 0; f < MaxItems; f++)
            {
                Info[f] = Color.White;

                if (f + 1 == G_UserSetup_SelectItem)
                {
                    // The highlight stretches a 10x10 corner of texture 104 behind the row's label
                    // and value boxes. It is drawn before them in the same deferred batch, so they
                    // appear on top.
                    spriteBatch.Draw(Textures[104], new Rectangle(787, 149 + (f * 73), 275, 42), new Rectangle(0, 0, 10, 10), Color.White);
                    spriteBatch.Draw(Textures[104], new Rectangle(1096, 149 + (f * 73), 133, 40), new Rectangle(0, 0, 10, 10), Color.White);
                }

                // Rows sit 73 pixels apart from y 149. Each label is a 250x44 source cell in a
                // four-column grid starting at y 204 with 56-pixel rows, so f = 5 reads (256,
                // 260).
                spriteBatch.Draw(Textures[104], new Rectangle(787, 149 + (f * 73), 275, 42),new Rectangle((f % 4) * 256, 204 + ((f / 4) * 56), 250, 44), Color.White);
                spriteBatch.Draw(Textures[104], new Rectangle(1089, 149 + (f * 73), 60, 22), new Rectangle( 0 , 330, 120, 44), Color.White);
            }

            spriteBatch.End();

            Print(300, 580, "XP:" + Player_Total_XP, Color.Red);

            // With upgrade mode 1, the chosen item's label is redrawn enlarged to 550x84 over the
            // weapon picture, using the same grid formula with SelectItem - 1, and a confirm
            // prompt is added.
            if (G_UserSetup_SelectUpgrade == 1)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
                spriteBatch.Draw(Textures[104], new Rectangle(145, 240, 550, 84), new Rectangle(((G_UserSetup_SelectItem - 1) % 4) * 256, 204 + (((G_UserSetup_SelectItem - 1) / 4) * 56), 250, 44), Color.White);
                spriteBatch.End();

                Print(155, 400, "Press X to Confirm", Color.Blue);
            }

        }

        void Draw_GAME_STATE_MENU_USERSETUP_WeaponUpgrade()
        {

            int MaxItems = 15;
            Color[] Info = new Color[MaxItems];

            // This screen compares SelectItem directly with f, so it is 0-based here, unlike the
            // selection screen. Only entries 1 to 5 are printed, so a value of 0 or above 5
            // highlights no visible line.
            for (int f = 0; f < MaxItems; f++)
            {
                Info[f] = Color.DarkRed;
                if (f == G_UserSetup_SelectItem) Info[f] = Color.Blue;
            }

            GraphicsDevice.Clear(Color.SlateGray);
            Print(440, 50, "User Interface Screen", Color.Red);
            Print(100, 300, "200xp: +25% Fire", Info[1]);
            Print(100, 340, "500xp: +25% Ammo", Info[2]);
            Print(100, 380, "1000xp: +50% Fire", Info[3]);
            Print(100, 420, "1000xp: +50% Fire", Info[4]);
            Print(100, 460, "2000xp: +50% Fire", Info[5]);
            Print(580, 250, "(A) Upgrade This Weapon?", Color.GreenYellow);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            // Copies a 475x200 region of texture 103 starting at (340, 20) at its original size to
            // (600, 340).
            spriteBatch.Draw(Textures[103], new Rectangle(600, 340, 475, 200), new Rectangle(340, 20, 475, 200), Color.White);
            spriteBatch.End();

            Print(580, 550, "(RT) To Continue", Color.Red);

        }

        /// <summary>
        /// Pastes the grabbed rectangle of tile images from TL to BR, both inclusive, so that its
        /// BR corner lands on the mouse cell. Each image index is xx + yy·16, a position in a
        /// 16-wide tile sheet. With TL (2,1), BR (3,2) and mouse (10,10), images 18, 19, 34 and 35
        /// go to (9,9), (10,9), (9,10) and (10,10).
        /// </summary>
        private void Paste_Group_Blocks(int Mouse_Block_x, int Mouse_Block_y)
        {
            int yy = (int)Editor_GrabCoords_TL.Y;
            while (yy <= (int)Editor_GrabCoords_BR.Y)
            {
                int xx = (int)Editor_GrabCoords_TL.X;
                while (xx <= (int)Editor_GrabCoords_BR.X)
                {
                    // Paste_A_Block reads the image from Editor_Block_Image, so the field is set
                    // before each call. After the loops it is left at the BR tile's index.
                    Editor_Block_Image = xx + yy * 16;
                    Paste_A_Block(Mouse_Block_x + xx - (int)Editor_GrabCoords_BR.X, Mouse_Block_y + yy - (int)Editor_GrabCoords_BR.Y);
                    xx++;
                }
                yy++;
            }
        }

        private void Paste_A_Block(int Mouse_Block_x, int Mouse_Block_y)
        {
            // Each map cell packs one tile index per byte: Mid in bits 0-7, Fore in bits 8-15,
            // Back in bits 16-23 and layer 3 in bits 24 and up. Each branch clears its own byte
            // with a mask, then adds the new index shifted into place. For example, image 5 on
            // Fore gives (tt & ~0xFF00) + 1280, so 0x05 lands in bits 8-15. The index is added
            // unmasked, so a value above 255 carries into the next layer's byte.
            long tt = Map_Data[Mouse_Block_x, Mouse_Block_y];
            if (Editor_Block_Layer == 0) // Fore
            {
                tt = tt & ~0xFF00L;
                tt = tt + (Editor_Block_Image * 256);
            }
            if (Editor_Block_Layer == 1) // Mid
            {
                tt = tt & ~0xFFL;
                tt = tt + (Editor_Block_Image);
            }
            if (Editor_Block_Layer == 2) // Back
            {
                tt = tt & ~0xFF0000L;
                tt = tt + ((Editor_Block_Image * 256) * 256);
            }
            if (Editor_Block_Layer == 3)
            {
                // Unlike the other branches, this mask keeps only bits 0-23, so everything from
                // bit 24 up is cleared before the index is added in steps of 16,777,216.
                tt = tt & 0x00FFFFFF;
                tt = tt + ((Editor_Block_Image * 256) * (256 * 256));
            }

            Map_Data[Mouse_Block_x, Mouse_Block_y] = tt;

            // The attribute setters take pixel positions, so the cell is scaled back by the
            // 64-pixel block size. Every paste also sets the current SxSy, Sw and NG editor values
            // on that block, whichever layer was written.
            SetBlock_SxSy(Mouse_Block_x * 64, Mouse_Block_y * 64, Editor_SxSyCoords);
            SetBlock_Sw(Mouse_Block_x * 64, Mouse_Block_y * 64, Editor_Sw_Value);
            SetBlock_NG(Mouse_Block_x * 64, Mouse_Block_y * 64, Editor_NG_Value);
        }

        private void Update_Editor()
        {
            // While the countdown runs, input is ignored completely and the mouse state is not
            // sampled. The first frame afterwards compares against the state saved before the
            // wait.
            if (Editor_Wait_Countdown > 0)
            {
                Editor_Wait_Countdown = Editor_Wait_Countdown - 1;
            }
            else
            {

                // The previous state is stored before the new read so that the click-edge tests
                // below compare two consecutive sampled frames.
                Mouse_Previous = Mouse_Current;
                Mouse_Current = Mouse.GetState();

                int Mouse_Block_x;
                int Mouse_Block_y;

                // World pixel position divided by the 64-pixel block size. For example, scroll
                // 1000 plus mouse 300 gives 1300 / 64 = cell 20.
                Mouse_Block_x = (G_Map_Draw_Start_X + Mouse_Current.X) / 64;
                Mouse_Block_y = (G_Map_Draw_Start_Y + Mouse_Current.Y) / 64;

                // Integer division truncates toward zero, so world positions from -63 to -1 still
                // map to cell 0. Only -64 or less leaves the method here.
                if ((Mouse_Block_x < 0) | (Mouse_Block_y < 0)) return;

                if (Game_State == GAME_STATE_EDITOR)
                {
                    // The clear is tested every frame, so holding C clears the level data
                    // repeatedly.
                    if (Keys_Current.IsKeyDown(Keys.C) == true) { Clear_LevelData(0); }

                    // There is no edge test, so holding the button paints on every frame while the
                    // mouse is dragged. Grab mode 1 pastes the whole group, and any other value
                    // pastes the single current image.
                    if (Mouse_Current.LeftButton == ButtonState.Pressed)
                    {
                        if (Editor_GrabCoords_Active != 1) Paste_A_Block(Mouse_Block_x, Mouse_Block_y);
                        if (Editor_GrabCoords_Active == 1) Paste_Group_Blocks(Mouse_Block_x, Mouse_Block_y);
                    }
                }

                if (Game_State == GAME_STATE_EDITOR_BADDIES)
                {
                    // Needs pressed now and released last frame, so one click places exactly one
                    // baddie. It is placed at the world pixel position, not the cell.
                    if ((Mouse_Current.LeftButton == ButtonState.Pressed) & (Mouse_Previous.LeftButton == ButtonState.Released))
                    {
                        Create_A_Baddie(Editor_Block_Image, new Vector2(G_Map_Draw_Start_X + Mouse_Current.X, G_Map_Draw_Start_Y + Mouse_Current.Y));

                    }

                    if ((Mouse_Current.RightButton == ButtonState.Pressed) & (Mouse_Previous.RightButton == ButtonState.Released))
                    {
                        // Right-click removes a baddie using the same pixel position, also on the
                        // press edge only.
                        Clear_A_Single_Baddie_Data(new Vector2(G_Map_Draw_Start_X + Mouse_Current.X, G_Map_Draw_Start_Y + Mouse_Current.Y));
                    }

                    // Holding C in baddie mode wipes all baddie data on every frame the key is
                    // down.
                    if (Keys_Current.IsKeyDown(Keys.C) == true) { Clear_ALL_Baddie_Data(); }
                }
            }
        }

    }
}
