/*
 * Runs part of a 2D game's per-frame logic: a pool of red damage splashes on the HUD, bitmap text
 * drawn from a glyph sheet, edge-triggered input checks, the splash-screen, main-menu and
 * user-setup update handlers, and full-screen ripple drawing. Game_State holds the current state
 * value; the update handlers read input and move the game on by assigning a new value to it. Each
 * handler first copies the current keyboard and gamepad snapshots into the previous fields and
 * then reads new ones, so the Check_Input_Clicked helpers can compare the two. The damage splashes
 * share the HUD_Damage_Data pool: HUD_Damage_GameInit must allocate it before Create, Update, Draw
 * or ClearData touch it. Print_Text lays out a string and hands each character to Print_A_Letter,
 * which picks a cell in Textures[140].
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System;
using SkinnedModel;

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private const int PARTICLE_MAX_DATA = 250;
        /// <summary>
        /// Fixed pool of splash slots. Create treats a slot as free while Active is zero or below,
        /// and Update and Draw treat any nonzero Active as live.
        /// </summary>
        private HUD_Damage_Data_Class[] HUD_Damage_Data;

        private const float C_RIFLE_DAMAGE = 60.0f;
        private const float C_PISTOL_DAMAGE = 40.0f;
        private const float C_SHOTGUN_DAMAGE = 190.0f;
        /// <summary>
        /// Size of the splash pool. When all 100 slots are live, HUD_Damage_Create adds nothing and
        /// gives no sign of it.
        /// </summary>
        private const int C_HUD_DAMAGE_MAX = 100;

		private Class_Particles[] Particle_Data;
        private const int G_MAX_GAMELEVEL = 12;
        /// <summary>
        /// Values held in Game_State and Game_State_Previous. The handlers below change state by
        /// assigning one of these values.
        /// </summary>
        private const int GAME_STATE_SPLASH_SCREEN = 5;
        private const int GAME_STATE_PRESS_START = 10;
        private const int GAME_STATE_MENU_MAIN = 20;
        private const int GAME_STATE_MENU_CONTROLS = 30;
        private const int GAME_STATE_MENU_CREDITS = 35;
        private const int GAME_STATE_MENU_HIGHSCORES = 40;
        private const int GAME_STATE_MENU_USERSETUP = 50;
        private const int GAME_STATE_GAME_INIT_AFTER_MAINMENU = 90;
        private const int GAME_STATE_GAME_INIT = 95;
        private const int GAME_STATE_GAME_INTRO = 100;
        private const int GAME_STATE_GAME_RUNNING = 110;
        private const int GAME_STATE_GAME_PAUSED = 120;
        private const int GAME_STATE_PAUSED_CONTROLS = 125;
        private const int GAME_STATE_GAME_PLAYER_DIED = 130;
        private const int GAME_STATE_GAME_OVER = 140;
        private const int GAME_STATE_GAME_ENDOFLEVEL = 150;
        private const int GAME_STATE_GAME_ENDOFLEVEL_BONUS = 160;
        private const int GAME_STATE_GAME_OUTRO = 165;
        private const int GAME_STATE_GAME_COMPLETED = 170;
        private const int GAME_STATE_EDITOR = 500;
        private const int GAME_STATE_EDITOR_SELECT_BLOCK = 510;
        private const int GAME_STATE_EDITOR_BADDIES = 600;
        /// <summary>
        /// Values stored in G_Game_Mode when the main menu starts a game.
        /// </summary>
        private const int GAME_MODE_CAMPAIGN = 100;
        private const int GAME_MODE_GESTATION = 200;
        private const int MAP_WIDTH = 400;
        private const int MAP_HEIGHT = 240;
        /// <summary>
        /// Drawing size in pixels. Draw_Screen_FX1 walks this many columns, and
        /// Draw_TextureToScreen uses it for both the source and destination rectangles.
        /// </summary>
        private const int SCREEN_WIDTH_ACTUAL = 1280;
        private const int SCREEN_HEIGHT_ACTUAL = 720;
        private const int BADDIE_MAX_DATA = 200;
        private const float MAX_PLAYER_ANIM_WALK_FRAME = 16.0f;
        private const int C_MAP_BLOCK_SIZE = 64;
        // Tiles across and down one 1280x720 screen, plus one for the part-tile at the edges.
        private const int G_MAP_X_PlusOneScreen = SCREEN_WIDTH_ACTUAL / C_MAP_BLOCK_SIZE + 1;
        private const int G_MAP_Y_PlusOneScreen = SCREEN_HEIGHT_ACTUAL / C_MAP_BLOCK_SIZE + 1;
        // Texture slot of the first backdrop; the graphics set is added to it.
        private const int Surface_BkGround_1 = 20;
        // Values of Player_Weapon_Primary.
        private const int WEAPON_PRIMARY_FIST = 0;
        private const int WEAPON_PRIMARY_RIFLE = 1;
        private const int WEAPON_PRIMARY_PISTOL = 2;
        private const int WEAPON_PRIMARY_SHOTGUN = 3;


        private Matrix[] G_boneTransforms;
        private Matrix[] G_boneTransforms2;

        private Class_BubbleSort G_BubbleSort_Particles;

        private Vector3[] G_Radar_Values;

        private Model currentModel;
        private AnimationPlayer animationPlayer;

        private Model[] G_Models;
        private Model G_Model_Box;
        private Model G_Model_Floor1;

        private Effect FX_1;
        private Effect FX_2;
        private Effect FX_3;
        private Effect FX_4;

        public RenderTarget2D G_Main_Render_Target;
        private RenderTarget2D G_Main_Render_Target_2;
        private RenderTarget2D G_Main_Render_Target_3;

        private GraphicsDevice G_Device;
        GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        private Texture2D[] Textures;

        private Color[,] Block_ColorData;

        private SpriteFont TextFont_1;
        private SpriteFont TextFont_2;
        private SpriteFont TextFont_3;

        private Audio GameAudio;

        private long[,] Map_Data;

        object stateobj;

        /// <summary>
        /// Previous and current input snapshots. A click counts only when a key or button is down
        /// now and was up before, so each frame must shift current into previous before reading new
        /// state. Without the shift, a held key would register as a click on every frame.
        /// </summary>
        MouseState Mouse_Previous;
        KeyboardState Keys_Previous;
        GamePadState Gamepad_Current;
        GamePadState Gamepad_Previous;

        private Class_Baddies[] Baddie_Data;
        private long[] Baddie_Raw_Data;

        public SaveGameData Player_SaveGameData;

        private StorageDevice G_Storage_Selected_Device;

        /// <summary>
        /// Allocates the pool array and an object for every slot. It must run before the other
        /// HUD_Damage methods, which index slots directly and would hit null entries otherwise.
        /// </summary>
        private void HUD_Damage_GameInit()
        {
            HUD_Damage_Data = new HUD_Damage_Data_Class[C_HUD_DAMAGE_MAX];
            for (int loopTmp = 0; loopTmp < C_HUD_DAMAGE_MAX; loopTmp++)
            {
                HUD_Damage_Data[loopTmp] = new HUD_Damage_Data_Class();
            }
        }

        /// <summary>
        /// Frees every slot in place without reallocating. Coords keep their old values until
        /// Create overwrites them.
        /// </summary>
        private void HUD_Damage_ClearData()
        {
            for (int loopTmp = 0; loopTmp < C_HUD_DAMAGE_MAX; loopTmp++)
            {
                HUD_Damage_Data[loopTmp].Active = 0;
                HUD_Damage_Data[loopTmp].CountDown = 0;				
            }
        }

        /// <summary>
        /// Scans from slot 0 and claims the first free slot. The lifetime is 180 plus
        /// Random.Next(0, 120), so 180 to 299 frames. The position is X in -10..1289 and Y in
        /// -10..729, which places some splashes slightly past the screen edges.
        /// </summary>
        private void HUD_Damage_Create()
        {
            int LoopTmp = 0;
            do
            {
                if (HUD_Damage_Data[LoopTmp].Active <= 0)
                {
                    HUD_Damage_Data[LoopTmp].Active = 1;
                    HUD_Damage_Data[LoopTmp].CountDown = (180);
                    HUD_Damage_Data[LoopTmp].CountDown +=  (G_Random.Next(0, 120));
                    HUD_Damage_Data[LoopTmp].Coords.X = (G_Random.Next(-10, 1290));
                    HUD_Damage_Data[LoopTmp].Coords.Y = (G_Random.Next(-10, 730));
                    // Stops after claiming one slot, so each call adds at most one splash.
                    break;
                }
                LoopTmp++;
            } while (LoopTmp < C_HUD_DAMAGE_MAX);
        }

        /// <summary>
        /// For each live slot, counts the lifetime down by one. On about 70% of frames (a draw
        /// below 700 out of 0..999), it also moves the splash one pixel further along the line from
        /// the screen centre (640,360), so splashes drift outward.
        /// </summary>
        private void HUD_Damage_Update()
        {
            Vector2 tmpVector = new Vector2(0.0f, 0.0f);
            int LoopTmp = 0;
            do
            {
                if (HUD_Damage_Data[LoopTmp].Active != 0)
                {
                    HUD_Damage_Data[LoopTmp].CountDown--;
                    tmpVector = (HUD_Damage_Data[LoopTmp].Coords - new Vector2(640.0f, 360.0f));
                    if (G_Random.Next(0, 1000) < 700)
                    {
                        tmpVector = Vector2.Normalize(tmpVector);
                        HUD_Damage_Data[LoopTmp].Coords += tmpVector;
                    }
                    // Clamps the countdown at zero and frees the slot so Create can reuse it.
                    if (HUD_Damage_Data[LoopTmp].CountDown <= 0)
                    {
                        HUD_Damage_Data[LoopTmp].CountDown = 0;
                        HUD_Damage_Data[LoopTmp].Active = 0;
                    }
                }
                LoopTmp++;
            } while (LoopTmp < C_HUD_DAMAGE_MAX);
        }

        /// <summary>
        /// Draws every live splash in one additive batch, using the 64x64 cell at (768,0) of
        /// Textures[15], centred on Coords. Alpha is half the remaining countdown, and the size
        /// grows as alpha falls, so a splash spreads and fades as it expires.
        /// </summary>
        private void HUD_Damage_Draw()
        {
            int tmpX = 0, tmpY = 0;
            Color tmpColor = Color.DarkRed;
            byte colAlpha = 0;
            int tmpSize = 128;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, null, null, null);
            for (int LoopTmp = 0; LoopTmp < C_HUD_DAMAGE_MAX; LoopTmp++)
            {
                if (HUD_Damage_Data[LoopTmp].Active != 0)
                {
                    tmpX = (int)HUD_Damage_Data[LoopTmp].Coords.X;
                    tmpY = (int)HUD_Damage_Data[LoopTmp].Coords.Y;
                    // Worked example: a fresh splash with CountDown 298 gets alpha 149. A
                    // countdown of 200 gives alpha 100.
                    colAlpha = (byte)(HUD_Damage_Data[LoopTmp].CountDown / 2);
                    if (colAlpha < 0) colAlpha = 0;
                    if (colAlpha > 255) colAlpha = 255;
                    tmpColor.A = colAlpha;
                    // The size grows as alpha drops. Alpha 149 gives 128+212 = 340 px, alpha 100
                    // gives 438 px, and alpha 0 gives 638 px.
                    tmpSize = 128 + ((255 - colAlpha) * 2);
                    spriteBatch.Draw(Textures[15], new Rectangle((tmpX - tmpSize / 2), (tmpY - tmpSize / 2), tmpSize, tmpSize), new Rectangle(768, 0, 64, 64), tmpColor);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Same as the full overload with Text_FX 0, so the letters do not wave.
        /// </summary>
        private void Print_Text(int ScrX, int ScrY, string Text, Color Text_Color, float Text_Size, int Font_Type)
        {
            Print_Text(ScrX, ScrY, Text, Text_Color, Text_Size, Font_Type, 0);
        }

        /// <summary>
        /// First draws the same string in black, offset 2 px right and down, as a drop shadow. Then
        /// it draws each character 64*Text_Size px apart. With Text_FX 1, each letter bobs by
        /// Text_Size*10*sin((frame + 5*index)*5 degrees), and each letter runs 25 degrees ahead of
        /// the one before it.
        /// </summary>
        private void Print_Text(int ScrX, int ScrY, string Text, Color Text_Color, float Text_Size, int Font_Type, int Text_FX)
        {
            int Text_FX_Wave_Extra = 0;
            // The shadow pass calls back in with Color.Black, and a black call draws no further
            // shadow, so the recursion goes only one level deep.
            if (Text_Color != Color.Black) Print_Text(ScrX + 2, ScrY + 2, Text, Color.Black, Text_Size, Font_Type, Text_FX);
            // Text_FX 1 bobs letters up to 10*Text_Size pixels.
            if (Text_FX == 1) Text_FX_Wave_Extra = 10;
            for (int LoopTmp = 0; LoopTmp < Text.Length; LoopTmp++)
            {
                // Offsets are truncated to int. For example, with Text_Size 0.7 the letter at
                // index 3 sits 134 px to the right (3*64*0.7 = 134.4), and the wave moves it up to
                // 7 px up or down.
                Print_A_Letter(ScrX + (int)(LoopTmp * 64 * Text_Size), ScrY + (int)(Text_Size * Text_FX_Wave_Extra * Math.Sin(MathHelper.ToRadians((G_Frame_Counter + (LoopTmp * 5)) * 5))), Text.Substring(LoopTmp, 1), Text_Color, Font_Type, Text_Size);
            }
        }

        /// <summary>
        /// Maps a one-character string to a glyph index npU. Digits map to 0-9, capitals to 10-35,
        /// and punctuation to 84-89. Anything unmatched keeps 65 and draws nothing. Glyph cells are
        /// 64x128, 16 to a row, and each Font_Type selects a band 384 px lower on the sheet. Every
        /// letter opens and closes its own SpriteBatch.
        /// </summary>
        private void Print_A_Letter(int ScrX, int ScrY, string Text, Color Text_Color, int Font_Type, float Text_Size)
        {
            int npU = 65;
            int posX = 0;
            int posY = 0;
            // A space draws nothing, but Print_Text still advances the position, so it leaves a
            // gap.
            if (Text == " ") return;
            if (Text == "0") npU = 0;
            if (Text == "1") npU = 1;
            if (Text == "2") npU = 2;
            if (Text == "3") npU = 3;
            if (Text == "4") npU = 4;
            if (Text == "5") npU = 5;
            if (Text == "6") npU = 6;
            if (Text == "7") npU = 7;
            if (Text == "8") npU = 8;
            if (Text == "9") npU = 9;
            if (Text == "A") npU = 10;
            if (Text == "B") npU = 11;
            if (Text == "C") npU = 12;
            if (Text == "D") npU = 13;
            if (Text == "E") npU = 14;
            if (Text == "F") npU = 15;
            if (Text == "G") npU = 16;
            if (Text == "H") npU = 17;
            if (Text == "I") npU = 18;
            if (Text == "J") npU = 19;
            if (Text == "K") npU = 20;
            if (Text == "L") npU = 21;
            if (Text == "M") npU = 22;
            if (Text == "N") npU = 23;
            if (Text == "O") npU = 24;
            if (Text == "P") npU = 25;
            if (Text == "Q") npU = 26;
            if (Text == "R") npU = 27;
            if (Text == "S") npU = 28;
            if (Text == "T") npU = 29;
            if (Text == "U") npU = 30;
            if (Text == "V") npU = 31;
            if (Text == "W") npU = 32;
            if (Text == "X") npU = 33;
            if (Text == "Y") npU = 34;
            if (Text == "Z") npU = 35;
            // A comma and a full stop share one glyph.
            if (Text == "," || Text == ".") npU = 84;
            if (Text == ":") npU = 85;
            if (Text == "-") npU = 86;
            if (Text == "/") npU = 87;
            if (Text == "=") npU = 88;
            if (Text == "+") npU = 89;
            // For any font other than 0, punctuation comes from font 0's band, six cells further
            // on. For example, ":" becomes 85+6 = 91, which is cell column 11, row 5, at (704,
            // 640). The largest such index, 95, still passes the range test below.
            if ((npU >= 80 && npU < 96) && Font_Type != 0)
            {
                Font_Type = 0;
                npU += 6;
            }
            // Worked example: "K" is 20, so posX = 4*64 = 256 and posY = 1*128 = 128, plus
            // Font_Type*384.
            if ((npU >= 0 && npU <= 36) || (npU >= 80 && npU < 96))
            {
                posX = (npU % 16) * 64;
                posY = (npU / 16) * 128;
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
                spriteBatch.Draw(Textures[140], new Rectangle(ScrX, ScrY, (int)(64 * Text_Size), (int)(128 * Text_Size)), new Rectangle(posX, posY + (Font_Type * 384), 64, 128), Text_Color);
                spriteBatch.End();
            }
            // Only lower-case a, b, x and y are recognised. They use larger 128x128 cells in the
            // row at y 256. Other lower-case letters stay at 65 and draw nothing.
            if (Text == "a") npU = 97;
            if (Text == "b") npU = 98;
            if (Text == "x") npU = 120;
            if (Text == "y") npU = 121;
            if (npU >= 97 && npU <= 128)
            {
                if (npU == 97)
                {
                    posX = 256; posY = 256;
                }
                else if (npU == 120)
                {
                    posX = 384; posY = 256;
                }
                else if (npU == 121)
                {
                    posX = 512; posY = 256;
                }
                else if (npU == 98)
                {
                    posX = 640; posY = 256;
                }
                // These glyphs are always tinted white, except on the shadow pass, which keeps
                // them black.
                if (Text_Color != Color.Black) Text_Color = Color.White;
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
                spriteBatch.Draw(Textures[140], new Rectangle(ScrX, ScrY, (int)(128 * Text_Size), (int)(128 * Text_Size)), new Rectangle(posX, posY, 128, 128), Text_Color);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Polls all four gamepads. The first one found with Start pressed becomes
        /// Player_Controller_Index; the storage selection is reset to a guest user with no device
        /// and mode -1, and the game moves to the main menu. In testing mode, the A key also moves
        /// to the menu with pad one, but it leaves the storage fields as they are.
        /// </summary>
        private void Update_GAME_STATE_SPLASH_SCREEN()
        {
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            Player_Controller_Index = PlayerIndex.One;
            for (PlayerIndex GAMEPAD = PlayerIndex.One; GAMEPAD <= PlayerIndex.Four; GAMEPAD++)
            {
                GamePadState AvailableGamepad = GamePad.GetState(GAMEPAD);
                GamePadButtons btns = AvailableGamepad.Buttons;
                if (btns.Start == ButtonState.Pressed)
                {
                    Player_Controller_Index = GAMEPAD;
                    Game_State = GAME_STATE_MENU_MAIN;
                    G_Storage_Selected_Device = null;
                    G_Storage_XBL_UserID_Flag_Guest = false;
                    G_StorageMode = -1;
                    G_Storage_XBL_UserID = "Guest";
                    return;
                }
                else if (Keys_Current.IsKeyDown(Keys.A) && G_GAMETESTINGMODE == true)
                {
                    Player_Controller_Index = PlayerIndex.One;
                    Game_State = GAME_STATE_MENU_MAIN;
                    return;
                }
            }
        }

        /// <summary>
        /// On the first visit, loading of textures, models and menu data is held back until the
        /// frame counter passes 100 or the loading-dots counter is nonzero, and then it runs once
        /// because the flag is cleared. After that, the handler reads input, ignores it while the
        /// Xbox Guide is shown, and handles menu choice and navigation.
        /// </summary>
        private void Update_GAME_STATE_MENU_MAIN()
        {
            if (G_MENU_NeedToLoadMenu == true)
            {
                if (G_Frame_Counter > 100 || G_Draw_LoadingDotsCounter != 0)
                {
                    Load_Game_Textures();
                    Load_Game_Models();
                    Update_GAME_STATE_GAME_INIT_LOAD_MENU();
                    G_MENU_NeedToLoadMenu = false;
                    G_Draw_LoadingDotsCounter = 0;
                }
            }
            // Shifts the snapshots before reading new ones so the click checks compare this frame
            // with the last.
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            if (G_XBOX_MODE == true && Guide.IsVisible == true) return;
            // A or Space activates the highlighted option. Options 1 and 2 start a game, 3 and 4
            // open other menus, and 5 exits.
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.Space))
            {
                GameAudio.Play(Audio.MENU_BACK);
                if (G_Menu_SelectedOption == 1)
                {
                    G_Game_Mode = GAME_MODE_CAMPAIGN;
                    G_GameLevel = 1;
                    Game_State_Previous = Game_State;
                    // Campaign start loads level 1, which saves and shows the intro, unless a
                    // save exists.
                    Game_State = GAME_STATE_GAME_INIT;
                    // If a saved game is available on the selected device, the game goes to the
                    // after-main-menu init state instead.
                    if (Do_Check_If_A_LoadGame_Available(G_Storage_Selected_Device))
                    {
                        Game_State = GAME_STATE_GAME_INIT_AFTER_MAINMENU;
                    }
                }
                if (G_Menu_SelectedOption == 2)
                {
                    G_Game_Mode = GAME_MODE_GESTATION;
                    // Gestation mode starts at level 40.
                    G_GameLevel = 40;
                    Game_State_Previous = Game_State;
                    Game_State = GAME_STATE_GAME_INIT;
                }
                if (G_Menu_SelectedOption == 3) Game_State = GAME_STATE_MENU_CONTROLS;
                if (G_Menu_SelectedOption == 4) Game_State = GAME_STATE_MENU_CREDITS;
                if (G_Menu_SelectedOption == 5) Exit();
            }
            if (Check_Input_Clicked_Keyboard(Keys.Up) || Check_Input_Clicked_Joypad(Buttons.DPadUp) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickUp))
            {
                // Wraps around: moving up from option 1 gives 0, which becomes 5.
                G_Menu_SelectedOption--;
                if (G_Menu_SelectedOption < 1) G_Menu_SelectedOption = 5;
                GameAudio.Play(Audio.MENU_UP);
                Rumble_Menu_Options();
            }
            if (Check_Input_Clicked_Keyboard(Keys.Down) || Check_Input_Clicked_Joypad(Buttons.DPadDown) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickDown))
            {
                // Wraps around: moving down from option 5 gives 6, which becomes 1.
                G_Menu_SelectedOption++;
                if (G_Menu_SelectedOption > 5) G_Menu_SelectedOption = 1;
                GameAudio.Play(Audio.MENU_DOWN);
                Rumble_Menu_Options();
            }
            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
        }

        /// <summary>
        /// Returns true if either the pad button or the key was clicked this frame. Since either
        /// one is enough, the order of the two checks does not change the result.
        /// </summary>
        private bool Check_Input_Clicked_Joypad_or_Keyboard(Buttons CheckThisButton, Keys CheckThisKey) //Key->Joypad primary
        {
            if (Check_Input_Clicked_Joypad(CheckThisButton)) return true;
            if (Check_Input_Clicked_Keyboard(CheckThisKey)) return true;
            return false;
        }

        /// <summary>
        /// Edge-triggered: true only on the first frame the button is down, because it must have
        /// been up in the previous snapshot.
        /// </summary>
        private bool Check_Input_Clicked_Joypad(Buttons CheckThisButton)
        {
            if (Gamepad_Current.IsButtonDown(CheckThisButton) && Gamepad_Previous.IsButtonUp(CheckThisButton)) return true;
            return false;
        }

        private bool Check_Input_Clicked_Keyboard(Keys CheckThisKey)
        {
            if (Keys_Current.IsKeyDown(CheckThisKey) && Keys_Previous.IsKeyUp(CheckThisKey)) return true;
            return false;
        }

        /// <summary>
        /// Level-triggered counterparts of the click checks: they are true on every frame the input
        /// is held.
        /// </summary>
        private bool Check_Input_Pressed_Joypad_or_Keyboard(Buttons CheckThisButton, Keys CheckThisKey) //Key->Joypad primary
        {
            if (Check_Input_Pressed_Joypad(CheckThisButton)) return true;
            if (Check_Input_Pressed_Keyboard(CheckThisKey)) return true;
            return false;
        }

        private bool Check_Input_Pressed_Joypad(Buttons CheckThisButton)
        {
            if (Gamepad_Current.IsButtonDown(CheckThisButton)) return true;
            return false;
        }

        private bool Check_Input_Pressed_Keyboard(Keys CheckThisKey)
        {
            if (Keys_Current.IsKeyDown(CheckThisKey)) return true;
            return false;
        }

        /// <summary>
        /// Up and Down wrap the item through 1..6, and Left and Right wrap the weapon through 1..6.
        /// Any move cancels upgrade selection, and A toggles G_UserSetup_SelectUpgrade between 0
        /// and 1. The B key, the B button, or the right trigger past half returns to
        /// Game_State_Previous. That exit check is level-triggered, so it fires on every frame the
        /// input is held.
        /// </summary>
        private void Update_GAME_STATE_MENU_USERSETUP()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            if (Check_Input_Clicked_Keyboard(Keys.Up) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickUp) || Check_Input_Clicked_Joypad(Buttons.DPadUp))
            {
                G_UserSetup_SelectUpgrade = 0;
                G_UserSetup_SelectItem--;
                if (G_UserSetup_SelectItem < 1) G_UserSetup_SelectItem = 6;
            }
            if (Check_Input_Clicked_Keyboard(Keys.Down) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickDown) || Check_Input_Clicked_Joypad(Buttons.DPadDown))
            {
                G_UserSetup_SelectUpgrade = 0;
                G_UserSetup_SelectItem++;
                if (G_UserSetup_SelectItem > 6) G_UserSetup_SelectItem = 1;
            }
            if (Check_Input_Clicked_Keyboard(Keys.Left) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickLeft) || Check_Input_Clicked_Joypad(Buttons.DPadLeft))
            {
                G_UserSetup_SelectUpgrade = 0;
                G_UserSetup_SelectWeapon--;
                if (G_UserSetup_SelectWeapon < 1) G_UserSetup_SelectWeapon = 6;
            }
            if (Check_Input_Clicked_Keyboard(Keys.Right) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickRight) || Check_Input_Clicked_Joypad(Buttons.DPadRight))
            {
                G_UserSetup_SelectUpgrade = 0;
                G_UserSetup_SelectWeapon++;
                if (G_UserSetup_SelectWeapon > 6) G_UserSetup_SelectWeapon = 1;
            }
            if (Keys_Current.IsKeyDown(Keys.B) || Gamepad_Current.Triggers.Right > 0.5f || Gamepad_Current.Buttons.B == ButtonState.Pressed)
            {
                Game_State = Game_State_Previous;
            }
            if (G_UserSetup_SelectUpgrade == 0)
            {
                if (Check_Input_Clicked_Keyboard(Keys.A) || Check_Input_Clicked_Joypad(Buttons.A))
                {
                    G_UserSetup_SelectUpgrade = 1;
                }
            }
            else
            {
                if (G_UserSetup_SelectUpgrade != 0)
                {
                    if (Check_Input_Clicked_Keyboard(Keys.A) || Check_Input_Clicked_Joypad(Buttons.A))
                    {
                        G_UserSetup_SelectUpgrade = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the texture as 1280 strips, each 2 px wide. Each strip is shifted vertically by a
        /// sine and stretched by a cosine that both move with the frame counter, which makes the
        /// image ripple. Because the column index is divided as an integer, every 10 (or 20)
        /// neighbouring columns share one phase.
        /// </summary>
        private void Draw_Screen_FX1(int TextureToDraw, float Ripple_Scale)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            Color tmpColor = Color.White;
            int tmpOffset = 640;
            int tmpHeight = 0;
            for (int iCH = 0; iCH < SCREEN_WIDTH_ACTUAL; iCH++)
            {
                // Column indices are divided by 10 and 20, and the amplitude is 16*Ripple_Scale.
                tmpOffset = (int)(((int)(16 * Ripple_Scale)) * Math.Sin(MathHelper.ToRadians((iCH / 10) + (G_Frame_Counter * 2))));
                // With Ripple_Scale 1, column 0 and frame 0: the amplitude is 16, the offset is 0,
                // and the height is 976-16+16 = 976. The strip is drawn from y -32, stretching the
                // 720 source rows to 976 px.
                tmpHeight = (976 - (int)(16 * Ripple_Scale)) + (int)(((int)(16 * Ripple_Scale)) * Math.Cos(MathHelper.ToRadians((iCH / 20) + (G_Frame_Counter * 2))));
                if (tmpOffset > SCREEN_WIDTH_ACTUAL) tmpOffset = SCREEN_WIDTH_ACTUAL;
                tmpColor = Color.White;
                spriteBatch.Draw(Textures[TextureToDraw], new Rectangle(iCH, tmpOffset - 32, 2, tmpHeight), new Rectangle(iCH, 0, 2, SCREEN_HEIGHT_ACTUAL), tmpColor);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Copies the top-left 1280x720 region of the texture to the screen at 1:1 scale.
        /// </summary>
        private void Draw_TextureToScreen(int TextureToDraw)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            Color tmpColor = Color.White;
            spriteBatch.Draw(Textures[TextureToDraw], new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), tmpColor);
            spriteBatch.End();
        }

        /// <summary>
        /// G_Splash_Screen_Counter rises by 4 per draw from 0 until it reaches 180, so the intro
        /// speed follows the draw rate. At 180, sin(90 degrees) gives a chooser of 43, and the
        /// screen clears to (21,21,86). The ripple backdrop comes from texture 106.
        /// </summary>
        private void Draw_GAME_STATE_SPLASH_SCREEN()
        {
            int splashBGChooser = (int)(40 * Math.Sin(MathHelper.ToRadians(G_Splash_Screen_Counter / 2)));
            splashBGChooser += 3;
            if (G_Splash_Screen_Counter < 179) G_Splash_Screen_Counter += 4;
            GraphicsDevice.Clear(new Color(splashBGChooser / 2, splashBGChooser / 2, splashBGChooser * 2));
            int shakeRampage = (int)(10 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 5)));
            float flipRampage = (1.00f + (float)(Math.Sin(MathHelper.ToRadians(G_Frame_Counter / 4)) * 0.04f));
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null);
            spriteBatch.End();
            if (Player_X < 0) Player_X = 0;
            if (Player_X > 12800) Player_X = 12800;
            Draw_Screen_FX1(106, 1.0f);
            // The two words slide in from opposite edges as the counter rises. At 180, START sits
            // at y 1430-900 = 530 and PRESS at y -1250+1800 = 550.
            Print_Text(660, (1430 - (G_Splash_Screen_Counter * 5)), "START", Color.White, 0.7f, 0, 1);
            Print_Text(380, (-1250 + (G_Splash_Screen_Counter * 10)), "PRESS", Color.White, 0.7f, 0, 1);
        }
    }
}
