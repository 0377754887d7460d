/*
 * Loads the game's textures into fixed numbered slots of the shared Textures array and drives the
 * per-frame state machine. Update stores the frame time, counts the frame and dispatches on
 * Game_State to one handler. It then runs the editor path for states at or past GAME_STATE_EDITOR,
 * followed by audio, rumble and storage. The handlers read keyboard and gamepad into shared
 * current and previous snapshot fields, move G_Menu_SelectedOption around wrapping menus and
 * switch Game_State, so the next Update runs the new state's handler. Level setup fills the player
 * position, health, ammo and weapon fields that the running state then uses, and gestation mode
 * adds a timed random baddie spawner.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region LOAD GAME ASSETS
        #region LOAD COMMON TEXTURES HERE
        /// <summary>
        /// Fills Textures by fixed index, and the slots are read by number, as Textures[50 +
        /// G_GraphicsSet_InUse] below shows. The indices are sparse (5, 9 to 13, 15, 20 and on up
        /// to 408), so Textures must hold at least 409 entries. Each path starts with ..\ and
        /// resolves against the ContentManager's root directory.
        /// </summary>
        public void Load_Game_Textures()
        {
            Textures[5] = Content.Load <Texture2D>(@"..\Content\Textures\Player\Player_Top");

            // MUZZLE FLASH TEXTURES
            Textures[9] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Muzzle_Flash_1");
            // Slots 9 to 12 hold the four muzzle flash frames in order.
            Textures[10] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Muzzle_Flash_2");
            Textures[11] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Muzzle_Flash_3");
            Textures[12] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Muzzle_Flash_4");

            Textures[13] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Rifle_LEDS_Texture");
            
            Textures[15] = Content.Load<Texture2D>(@"..\Content\Textures\Particle_Sheet_1");

            // Slots 20 to 60, in steps of ten, hold the Stage_1 backdrop and layer sheets; slot 50
            // + G_GraphicsSet_InUse is the one turned into block color data.
            Textures[20] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Backdrop_Layer_0");
            Textures[30] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Backdrop_Layer_1");
            Textures[40] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Layer_0");
            Textures[50] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Layer_1");
            Textures[60] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Layer_2");
            Textures[70] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\pickups");
            Textures[73] = Content.Load<Texture2D>(@"..\Content\Textures\Levels\Stage_1\Animated_Blocks");
            Textures[80] = Content.Load<Texture2D>(@"..\Content\Textures\Enemy\Top_Down_Enemy_Sheet_1");
            Textures[81] = Content.Load<Texture2D>(@"..\Content\Textures\Enemy\Alien_Hunter_Enemy_Sheet_1");
            Textures[82] = Content.Load<Texture2D>(@"..\Content\Textures\Enemy\Top_Down_Enemy_Sheet_2");
            
            Textures[100] = Content.Load<Texture2D>(@"..\Content\Textures\HUD\Hud_Texture_Sheet");
            Textures[102] = Content.Load<Texture2D>(@"..\Content\Textures\UI\Controller_Screen");
            Textures[103] = Content.Load<Texture2D>(@"..\Content\Textures\HUD\Information_Screen");
            Textures[106] = Content.Load<Texture2D>(@"..\Content\Textures\UI\brivevo_logo");
            Textures[107] = Content.Load<Texture2D>(@"..\Content\Textures\UI\Complete_Screen");

            //---- ENVIROMENT TEXTURES                                    
            Textures[120] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\3d_Wall_1");
            Textures[121] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\3d_Floor_1");
            Textures[122] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\3d_wall_2");
            Textures[123] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Crawler_Texture");
            Textures[124] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Blood");
            Textures[125] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\explosion");
            Textures[126] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\smoke");
            Textures[130] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\MediPack_Texture");
            Textures[131] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Arm_Texture");//Player Arm Texture
            Textures[132] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Rifle_Texture");//Player Rifle Texture
            Textures[133] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Pistol_Texture");
            Textures[134] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Shot_Gun_Texture");
            Textures[135] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\White_Texture");

            Textures[140] = Content.Load<Texture2D>(@"..\Content\Fonts\Letters_Spritesheet");
            Textures[150] = Content.Load<Texture2D>(@"..\Content\Textures\HUD\Motion_Sensor");
            Textures[151] = Content.Load<Texture2D>(@"..\Content\Textures\HUD\sensor");
            Textures[152] = Content.Load<Texture2D>(@"..\Content\Textures\HUD\Player_Health");

            //#### 160 Baddie Model Textures   #####
            Textures[161] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Crawler_Texture");
            Textures[162] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Walker_2_Texture");
            Textures[163] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Jellyfish_Texture");
            Textures[164] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Crab_Texture");
            Textures[165] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Slug_Texture");
            Textures[166] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Walker_3_Texture");
            Textures[167] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Alien_Humanoid_Texture");
            Textures[168] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Torso_Alien_Texture");

            Textures[180] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Gestation_Alien_Texture");

            //      Start of Floor Textures
            for (int i = 1; i <= 9; i++)
            {
                // i runs from 1 to 9, so floors land in slots 201 to 209; for example, i = 3 loads
                // 3d_Floor_3 into Textures[203]. Slot 200 is not filled here.
                Textures[200 + i] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Floors\3d_Floor_" + i);
            }

            //      Start of Wall Textures
            for (int i = 1; i <= 21; i++)
            {
                // Walls 1 to 21 go to slots 221 to 241 (i = 21 gives Textures[241]). Wall 22 is
                // loaded just below into slot 242, keeping the 220 + n pattern.
                Textures[220 + i] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Walls\3d_Wall_" + i);
            }
            Textures[242] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Walls\3d_Wall_22");

            // The prop slots are written out of numeric order (317 before 316); only the index
            // matters, not the order of the loads.
            Textures[312] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Multi_Crate_Texture");
            Textures[317] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Workstation_Texture");
            Textures[316] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Nest_Texture");
            Textures[318] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Pillar_Texture");
            Textures[319] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Gun_Rack_Texture");
            Textures[323] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Control_Panel_Texture");
            Textures[327] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Pipes_1_Texture");
            Textures[331] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\ceiling_fan_Texture");
            Textures[332] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Viewing_Station_Texture");
            Textures[336] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Cryogenic_Chamber_Texture");
            // Slot 340 loads the same asset path as 317, and slot 356 the same as 318, so two slot
            // numbers can point at one texture asset.
            Textures[340] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Workstation_Texture");

            Textures[344] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Toilet_Texture");
            Textures[348] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Double_Bed_Texture");
            Textures[352] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Bunk_Bed_Texture");
            Textures[356] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Pillar_Texture");
            Textures[360] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Walls\Airlock_Door_Texture");
            Textures[364] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Small_Robot_Texture");
            Textures[368] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Table_Texture");
            Textures[372] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Sliding_Door_Open_Texture");
            Textures[373] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Sliding_Door_Locked_Texture");
            Textures[376] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Alien_Growth_Texture");
            Textures[380] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Locker_Texture");
            Textures[388] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Autopsy_Table_Texture");
            Textures[392] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Player_Texture");
            Textures[400] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Boulders_Texture");
            Textures[408] = Content.Load<Texture2D>(@"..\Content\Models\ModelTextures\Other\Plant_Textures");

            // Rebuilds Block_ColorData from the layer texture chosen by G_GraphicsSet_InUse. With
            // the set at 0 this reads Textures[50] (Stage_1 Layer_1), which must already be
            // loaded, so this line has to stay after the loads.
            Block_ColorData = TextureTo2DArray(Textures[50 + G_GraphicsSet_InUse]);
        }

        #endregion
        #endregion
        #region MAIN ENGINE GAME_1 UPDATE + CODE


        protected override void UnloadContent()
        {
        }
        /// <summary>
        /// Called once per frame by the XNA game loop. Each switch case breaks, so at most one
        /// state handler runs per call, and a handler that changes Game_State has the new state's
        /// handler run on the next call.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Keeps this frame's GameTime in a field so methods without a gameTime parameter can
            // read it.
            G_gameTime = gameTime;

            // The gamepad Back button exits only while G_GAMETESTINGMODE is set.
            if (G_GAMETESTINGMODE && GamePad.GetState(Player_Controller_Index).Buttons.Back == ButtonState.Pressed) Exit();

            // G_Frame_Counter rises on every Update call, whatever the state.
            G_Frame_Counter++;

            switch (Game_State)
            {
                case GAME_STATE_SPLASH_SCREEN: Update_GAME_STATE_SPLASH_SCREEN(); break;

                case GAME_STATE_MENU_MAIN: Update_GAME_STATE_MENU_MAIN(); break;
                case GAME_STATE_MENU_CONTROLS: Update_GAME_STATE_MENU_CONTROLS(); break;
                case GAME_STATE_MENU_CREDITS: Update_GAME_STATE_MENU_CREDITS(); break;
                case GAME_STATE_MENU_USERSETUP: Update_GAME_STATE_MENU_USERSETUP(); break;

                case GAME_STATE_GAME_INIT_AFTER_MAINMENU: Update_GAME_STATE_GAME_INIT_AFTER_MAINMENU(); break;

                case GAME_STATE_GAME_INIT: Update_GAME_STATE_GAME_INIT(); break;
                case GAME_STATE_GAME_INTRO: Update_GAME_STATE_GAME_INTRO(); break;
                case GAME_STATE_GAME_RUNNING: Update_Game_Running(); break;
                case GAME_STATE_GAME_PAUSED: Update_GAME_STATE_GAME_PAUSED(); break;

                case GAME_STATE_PAUSED_CONTROLS: Update_GAME_STATE_PAUSED_CONTROLS(); break;

                case GAME_STATE_GAME_PLAYER_DIED: Update_GAME_STATE_GAME_PLAYER_DIED(); break;
                case GAME_STATE_GAME_OVER: Update_GAME_STATE_GAME_OVER(); break;
                case GAME_STATE_GAME_ENDOFLEVEL: Update_GAME_STATE_GAME_ENDOFLEVEL(); break;
                case GAME_STATE_GAME_ENDOFLEVEL_BONUS: Update_GAME_STATE_GAME_ENDOFLEVEL_BONUS(); break;
                case GAME_STATE_GAME_OUTRO: Update_GAME_STATE_GAME_OUTRO(); break;
                case GAME_STATE_GAME_COMPLETED: Update_GAME_STATE_GAME_COMPLETED(); break;
            }

            // States numbered at or above GAME_STATE_EDITOR have no case in the switch and get
            // inputs, player and editor updates here, in that order. Because this test comes after
            // the switch, a handler that sets an editor state reaches this block in the same call.
            if (Game_State >= GAME_STATE_EDITOR)
            {
                Update_Inputs();
                Update_Player();
                Update_Editor();
            }
            // Audio and rumble update every frame in every state, including menus and pause.
            GameAudio.Update();
            Update_Rumble();

            // Storage is skipped only during the splash screen.
            if (Game_State != GAME_STATE_SPLASH_SCREEN) Update_Storage();
            // base.Update runs last, so the framework's components update after the game's own
            // state changes.
            base.Update(gameTime);
        }

        #region GAME STATE LOADING + SELECT PLAYER DESIGN
        /// <summary>
        /// Two-item menu shown after the main menu: option 1 continues a save and option 2 starts a
        /// new game. Up and Down wrap; Up from 1 gives 0, which becomes 2, and Down from 2 gives 3,
        /// which becomes 1.
        /// </summary>
        public void Update_GAME_STATE_GAME_INIT_AFTER_MAINMENU()
        {
            // Shifts last update's keyboard and gamepad snapshots into the _Previous fields before
            // reading new ones, so the two snapshots the click checks compare are one update
            // apart.
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);

            if (Check_Input_Clicked_Keyboard(Keys.Up) || Check_Input_Clicked_Joypad(Buttons.DPadUp) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickUp))
            {
                G_Menu_SelectedOption--;
                if (G_Menu_SelectedOption < 1) G_Menu_SelectedOption = 2;
                GameAudio.Play(Audio.MENU_UP);
            }

            if (Check_Input_Clicked_Keyboard(Keys.Down) || Check_Input_Clicked_Joypad(Buttons.DPadDown) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickDown))
            {
                G_Menu_SelectedOption++;
                if (G_Menu_SelectedOption > 2) G_Menu_SelectedOption = 1;
                GameAudio.Play(Audio.MENU_DOWN);
            }


            // Option 1 confirms with A but option 2 with X, so pressing A on option 2, or X on
            // option 1, does nothing.
            if (G_Menu_SelectedOption == 1 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))//  Select option 1 - Continue saved game
            {
                // The level is set to 1 before the save data loads, so it stays 1 unless the load
                // writes it. Player_Lives is not set on this path.
                G_GameLevel = 1;
                Storage_Load_SaveGameData();
                Game_State = GAME_STATE_GAME_INIT;
            }

            if (G_Menu_SelectedOption == 2 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.X, Keys.X))//  Select option 2 - New Game
            {
                G_GameLevel = 1;
                // A new game starts on level 1 with six lives. Both choices hand off to
                // GAME_STATE_GAME_INIT, which loads the level.
                Player_Lives = 6;
                Game_State = GAME_STATE_GAME_INIT;

            }
        }
        #endregion
        #region STATE LOAD LEVEL  + BADDIES
   
        /// <summary>
        /// Always loads Level1 and places the player at its start block, without touching health,
        /// ammo, weapons or Game_State.
        /// </summary>
        public void Update_GAME_STATE_GAME_INIT_LOAD_MENU()
        {
            Load_LevelData("Level" + 1);
            Load_BaddieData("Level" + 1);
            // Pickups are counted after the level data loads, so the totals match the map just
            // read.
            Level_Count_Total_Pickups();

            Particles_Clear_All();

            Vector2 S = GetBlock_SxSy(0, 0);
            // The player starts at the horizontal centre of the start block and on its top edge,
            // C_MAP_BLOCK_SIZE world units to a block.
            Player_X = ((int)(S.X) * C_MAP_BLOCK_SIZE) + (C_MAP_BLOCK_SIZE / 2);
            Player_Y = ((int)(S.Y) * C_MAP_BLOCK_SIZE);


            // The respawn point starts equal to the start position.
            Player_Respawn_X = Player_X;
            Player_Respawn_Y = Player_Y;
        }

        /// <summary>
        /// Sets up level G_GameLevel. While G_Draw_LoadingDotsCounter is 0 it returns at once and
        /// Game_State stays GAME_STATE_GAME_INIT. The non-gestation path sets the counter back to 0
        /// before leaving, so the next init waits again.
        /// </summary>
        public void Update_GAME_STATE_GAME_INIT()
        {
            if (G_Draw_LoadingDotsCounter == 0) return;
            // Clears the damage HUD data left over from before the level load.
            HUD_Damage_ClearData();
            Load_LevelData("Level" + G_GameLevel);
            Load_BaddieData("Level" + G_GameLevel);
            Level_Count_Total_Pickups();

            Particles_Clear_All();

            Vector2 S = GetBlock_SxSy(0, 0);
            // For example, a start block at S = (4, 7) gives Player_X = 4 * C_MAP_BLOCK_SIZE +
            // C_MAP_BLOCK_SIZE / 2 and Player_Y = 7 * C_MAP_BLOCK_SIZE.
            Player_X = ((int)(S.X) * C_MAP_BLOCK_SIZE) + (C_MAP_BLOCK_SIZE / 2);
            Player_Y = ((int)(S.Y) * C_MAP_BLOCK_SIZE);

            Player_Respawn_X = Player_X;
            Player_Respawn_Y = Player_Y;            
            Player_Facing_Angle = 0;
            Player_UpDown_Angle = 0;

            // Each level starts at 100 health with only the pistol stocked: 10 ammo and 10 in its
            // cartridge field, with rifle and shotgun empty.
            Player_Health = 100;
            Player_Weapon_Ammo_Rifle = 0;
            Player_Weapon_Ammo_Shotgun = 0;
            Player_Weapon_Ammo_Pistol = 10;
            Player_Weapon_Ammo_Rifle_Cartridge = 0;
            Player_Weapon_Ammo_Pistol_Cartridge = 10;
            Player_Weapon_Ammo_Shotgun_Cartridge = 0;
            // Gestation mode overrides this with 99 rifle ammo, 10 shotgun and pistol ammo, and 99
            // in every cartridge field.
            if (G_Game_Mode == GAME_MODE_GESTATION)
            {
                Player_Weapon_Ammo_Rifle = 99;
                Player_Weapon_Ammo_Shotgun = 10;
                Player_Weapon_Ammo_Pistol = 10;
                Player_Weapon_Ammo_Rifle_Cartridge = 99;
                Player_Weapon_Ammo_Pistol_Cartridge = 99;
                Player_Weapon_Ammo_Shotgun_Cartridge = 99;
            }
            // The current and pending primary weapons are both set to the pistol, so no weapon
            // change is pending at the start.
            Player_Weapon_Primary_ChangeTo = WEAPON_PRIMARY_PISTOL;
            Player_Weapon_Primary = WEAPON_PRIMARY_PISTOL;
            Player_Weapon_BulletType = 1;
            // A value of -1 marks the death and end-of-level animations as not running;
            // Update_Game_Running starts the end-of-level animation by setting it to 0.
            Player_Death_Anim = -1;
            Player_EndOfLevel_Anim = -1;
            // Update_Game_Running tests the countdown for <= 0 before decrementing it. Starting at
            // 179, baddies, particles and the damage HUD first update on the 180th running update.
            GameStarting_Countdown = 179;
            G_BOSS_ActiveBossCounter = 0;

            G_Menu_SelectedOption = 1;
            // Resets the graphics set to 0 and rebuilds the block color data to match, as
            // Load_Game_Textures does.
            G_GraphicsSet_InUse = 0;
            Block_ColorData = TextureTo2DArray(Textures[50 + G_GraphicsSet_InUse]);

            // Music track 2 plays during levels; quitting from the pause menu returns to track 1.
            GameAudio.Music_SetTrack(2);

            // Gestation skips the save and the intro and goes straight to running, with 60 * 60 =
            // 3600 running updates on its countdown. Other modes save the game data first, then
            // show the intro.
            if (G_Game_Mode == GAME_MODE_GESTATION)
            {
                G_GestationMode_Countup = 0;
                G_GestationMode_Countdown = 60 * 60;
                Game_State = GAME_STATE_GAME_RUNNING;
            }
            else
            {
                Storage_Save_SaveGameData();
                G_Draw_LoadingDotsCounter = 0;
                Game_State = GAME_STATE_GAME_INTRO;
            }
        }
        #endregion
        #region STATE INTRO + OUTRO CUTSCENES        

        /// <summary>
        /// The intro waits for A on the gamepad or keyboard, then clears both intro counters so the
        /// next cutscene starts from zero.
        /// </summary>
        public void Update_GAME_STATE_GAME_INTRO()
        {
            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);


            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))
            {
                G_Intro_Counter = 0;
                G_IntroAnim_Counter = 0;
                Game_State = GAME_STATE_GAME_RUNNING;
            }
        }

        /// <summary>
        /// The outro ends on A, gamepad B, or once G_IntroAnim_Counter passes 7560. This method
        /// only reads and resets that counter.
        /// </summary>
        public void Update_GAME_STATE_GAME_OUTRO()
        {
            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);


            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A) || 
                Check_Input_Clicked_Joypad(Buttons.B) ||
                G_IntroAnim_Counter > 7560)
            {
                // The counter is reset before moving on, so a later cutscene starts from zero.
                G_IntroAnim_Counter = 0;
                Game_State = GAME_STATE_GAME_COMPLETED;
            }
        }
        #endregion
        #region STATE GAME RUNNING
     
        /// <summary>
        /// Player and inputs update on every running update, even during the start countdown;
        /// baddies, particles and the damage HUD wait until the countdown reaches zero.
        /// </summary>
        public void Update_Game_Running()
        {
            Update_Player();
            Update_Inputs();


            if (GameStarting_Countdown <= 0)
            {
                Update_Baddies();
                Update_Particles();

                HUD_Damage_Update();

                // The end-of-level animation starts once no baddies remain. Setting it to 0 means
                // the -1 test fails afterwards, so it starts only once; gestation mode never ends
                // a level this way.
                if (G_Baddies_Count <= 0 && Player_EndOfLevel_Anim == -1 && G_Game_Mode != GAME_MODE_GESTATION)
                {
                    Player_EndOfLevel_Anim = 0;  //   Start end of level
                }
            }
            // The countdown keeps falling below zero, and only the <= 0 test above uses it.
            GameStarting_Countdown--;


            // In gestation mode the game ends when the countdown reaches 0, and the spawner tops
            // up baddies while fewer than 10 exist.
            if(G_Game_Mode==GAME_MODE_GESTATION)
            {
                G_GestationMode_Countup++;
                G_GestationMode_Countdown--;
                if (G_GestationMode_Countdown <= 0) Game_State = GAME_STATE_GAME_OVER;
                if (G_Baddies_Count < 10)
                {
                    // Season counts whole 3600-update periods of Countup. At Season 0, SpawnRate
                    // is 20, a 20-in-1000 chance per update, and Next(1, 1) returns 1. At Season
                    // 2, SpawnRate is 68 and GrowType is 1 or 2, since the upper bound is
                    // exclusive. The clamp caps GrowType at 8 from Season 9 on.
                    int Season = G_GestationMode_Countup / (60 * 60);
                    int SpawnRate = (20 + Season * 8 * 3);
                    int GrowType = 1; 

                    GrowType = G_Random.Next(1, 1 + Season);
                    if (GrowType < 1) GrowType = 1;
                    if (GrowType > 8) GrowType = 8;
                    // Next(1000) returns 0 to 999, so a spawn is tried when the roll is below
                    // SpawnRate.
                    if (G_Random.Next(1000) < SpawnRate)
                    {
                        Vector2 V = new Vector2(Player_X, Player_Y);
                        // D is a random offset of up to three blocks on each axis. If both random
                        // parts come out zero, D has no direction to push along, and the spawn is
                        // skipped below.
                        Vector2 D = new Vector2(G_Random.Next(-C_MAP_BLOCK_SIZE, C_MAP_BLOCK_SIZE) * 3, G_Random.Next(-C_MAP_BLOCK_SIZE, C_MAP_BLOCK_SIZE) * 3);

                        // F adds three more blocks along D's direction, so before clamping the
                        // spawn lies more than three blocks from the player. For example, D
                        // pointing straight right with length d puts V at d plus three blocks to
                        // the player's right.
                        Vector2 F = Vector2.Normalize(D) * C_MAP_BLOCK_SIZE * 3;
                        V = V + D;
                        V = V + F;

                        // Map_Area_Mins and Map_Area_Maxs are in blocks and are multiplied by T
                        // (one block) to get world units. The clamps keep V at least W, six
                        // blocks, inside the map area on each side.
                        float W = C_MAP_BLOCK_SIZE * 6.0f;
                        float T = C_MAP_BLOCK_SIZE;

                        if (V.X < Map_Area_Mins.X * T + W) V.X = Map_Area_Mins.X * T + W;
                        if (V.Y < Map_Area_Mins.Y * T + W) V.Y = Map_Area_Mins.Y * T + W;

                        if (V.X > Map_Area_Maxs.X * T - W) V.X = Map_Area_Maxs.X *  T - W;
                        if (V.Y > Map_Area_Maxs.Y * T - W) V.Y = Map_Area_Maxs.Y * T - W;

                        // V is divided by T to get its block cell; for example, V = (5.5T, 2.2T)
                        // checks block (5, 2). D is tested first, so the && skips the block lookup
                        // when D is zero and V is not a usable position.
                        if (D != Vector2.Zero && Get_A_Block((int)(V.X / T), (int)(V.Y / T), 1) == 0)
                        {
                            Create_A_Baddie(GrowType, V);
                        }
                    }

                }
            }
        }
        #endregion
        #region STATE GAME PAUSED 
        /// <summary>
        /// Pause menu with four options that wrap from 1 to 4, handled the same way as the two-item
        /// menu above.
        /// </summary>
        public void Update_GAME_STATE_GAME_PAUSED()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);

            // Testing shortcut: L or the left trigger jumps straight to the end-of-level bonus.
            if (G_GAMETESTINGMODE)
            {
                if (Keys_Current.IsKeyDown(Keys.L) || Gamepad_Current.IsButtonDown(Buttons.LeftTrigger))
                    Game_State = GAME_STATE_GAME_ENDOFLEVEL_BONUS;
            }

            // Holding Y and the left shoulder for more than 120 consecutive updates jumps to the
            // end-of-level bonus. Releasing either button resets the count.
            if (Gamepad_Current.Buttons.Y == ButtonState.Pressed && Gamepad_Current.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                G_GameCheat_Counter++;
                if (G_GameCheat_Counter > 120)
                {
                    G_GameCheat_Counter = 0;
                    Game_State = GAME_STATE_GAME_ENDOFLEVEL_BONUS;
                }
            }
            else
            {
                G_GameCheat_Counter = 0;
            }

            // -- Selection
            if (Check_Input_Clicked_Keyboard(Keys.Up) || Check_Input_Clicked_Joypad(Buttons.DPadUp) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickUp))
            {
                G_Menu_SelectedOption--;
                if (G_Menu_SelectedOption < 1) G_Menu_SelectedOption = 4;
                GameAudio.Play(Audio.MENU_UP);


            }
            if (Check_Input_Clicked_Keyboard(Keys.Down) || Check_Input_Clicked_Joypad(Buttons.DPadDown) || Check_Input_Clicked_Joypad(Buttons.LeftThumbstickDown))
            {
                G_Menu_SelectedOption++;
                if (G_Menu_SelectedOption > 4) G_Menu_SelectedOption = 1;
                GameAudio.Play(Audio.MENU_DOWN);
            }
            // Options 1 to 3 confirm with A and option 4 with X.
            if (G_Menu_SelectedOption == 1 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))//  Select option 1 - Resume Game
            {
                Game_State = GAME_STATE_GAME_RUNNING;
            }
            if (G_Menu_SelectedOption == 2 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))//  Select option 2 - Sound on/Off
            {
                // Option 2 toggles the music pause and stays in the pause menu.
                GameAudio.Music_SwapPaused();
            }
            if (G_Menu_SelectedOption == 3 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.A))//  Select option 3 - Controls
            {
                Game_State = GAME_STATE_PAUSED_CONTROLS;
            }
            if (G_Menu_SelectedOption == 4 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.X, Keys.X))//  Select option 4 - Quit to Main Menu
            {
                // The selection resets to 1 for the main menu, and music returns to track 1.
                G_Menu_SelectedOption = 1;
                Game_State = GAME_STATE_MENU_MAIN;
                GameAudio.Music_SetTrack(1);
            }
        }

        /// <summary>
        /// Controls screen reached from the main menu. Unlike the other handlers, it reads new
        /// input first and copies it to the _Previous fields at the end, so Previous holds the
        /// values this handler read on its last call.
        /// </summary>
        public void Update_GAME_STATE_MENU_CONTROLS()
        {
            Keys_Current = Keyboard.GetState();
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);
            // A, Space or gamepad B returns to the main menu.
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.A, Keys.Space) || Check_Input_Clicked_Joypad(Buttons.B))
            {
                Game_State = GAME_STATE_MENU_MAIN;
            }
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.X, Keys.X))
            {
                // 1 - x flips the rumble power between 1.0 and 0.0.
                G_Rumble_PowerOnOff = 1.0f - G_Rumble_PowerOnOff;
            }
            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.Y, Keys.Y))
            {
                // The same 1 - x flip toggles Y-axis inversion between 0 and 1.
                G_Invert_Y_Axis = 1 - G_Invert_Y_Axis;
            }

            Keys_Previous = Keys_Current;
            Gamepad_Previous = Gamepad_Current;
        }
        #endregion
        #endregion
    }
}
