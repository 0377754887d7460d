/*
 * Holds the Game1 partial class's shared field state (menu, editor, camera, fog, radar, player,
 * storage) and sets up the graphics device, subsystems and content, then steps and draws the 2D
 * particle pool. The constructor fixes the back buffer settings, and Initialize allocates the
 * subsystems, the map array, the texture and model slot arrays and the particle sorter before
 * base.Initialize. LoadContent loads one animated alien, UI textures and fonts into fixed slots,
 * and Load_Game_Models fills numbered G_Models slots. Update_Particles ages, moves and culls
 * Particle_Data near the player, feeding their distances to G_BubbleSort_Particles. Draw_Particles
 * then draws every live slot as a sprite cut from a 64x64 cell sheet.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Blaster
{
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
#region Variables

		bool G_MENU_NeedToLoadMenu = true;
		int G_Splash_Screen_Counter = 0;
		float G_GameComplete_ScrollingText_Ypos = 0f;
		/// <summary>
		/// Lines for the game-complete screen, top to bottom; the empty entries are blank lines
		/// that space out the groups of text.
		/// </summary>
		string[] G_GameComplete_Text = new string[] {
		"GAME COMPLETE" ,
		"",
		"",
		"PROGRAMMING + AUDIO",
		"ALEX MORGAN",
		"",
		"",
		"GRAPHICS + MUSIC",
		"JAMIE CARTER",
		"",
		"",
		"",
		"",
		"WWW.GAMESTUDIO.EXAMPLE",
		"",
		"",
		"",
		"THANKS TO THE WIVES",
		"ANNA + BETH",
		"",
		"MANY THANKS TO" ,
		"VOICE ARTISTS:" ,
		"TOM,",
		"MARK,",
		"PAUL,",
		"KATE",
		"",
		"",
		"THANKS FOR PLAYING",
		"A L I E N" ,
		"O V E R K I L L",
		"",
		"",
		"WHY NOT TRY OUR" ,
		"OTHER GAMES ON" ,
		"",
		"XBOX INDIE GAMES" ,
		"BLASTER" ,
		"RICK RESCUE" ,
		"ADVENTURES OF SID",
		"RETRO ONE - PART 1,2,3",
		"","","","" } ;

		int G_UserSetup_SelectItem = 1;
		int G_UserSetup_SelectWeapon = 1;
		int G_UserSetup_SelectUpgrade = 0;
		int Editor_Block_Layer = 1;
		int Editor_Block_Image = 1;
		int Editor_Sticky_Key_Counter = 0;
		Vector2 Editor_SxSyCoords = new Vector2( 0,0 ) ;
		int Editor_Sw_Value = 1;
		int Editor_NG_Value = 0;
		int Editor_GrabCoords_Active = 0;
		int Editor_GrabCoords_ClickCounter = 0;
		Vector2 Editor_GrabCoords_TL = new Vector2( 0,0 ) ;
		Vector2 Editor_GrabCoords_BR = new Vector2( 0,0 ) ;
		string Editor_Last_Command = "Welcome to the editor!";
		/// <summary>
		/// Rebuilt from zero in each Update_Particles call, so it counts only live particles within
		/// 448 units of the player, not every live slot.
		/// </summary>
		int G_Particle_Count = 0;
		int G_temp_test_mode = 0;
		/// <summary>
		/// While false, Initialize moves Game_State from its starting value 5 to
		/// GAME_STATE_MENU_MAIN.
		/// </summary>
		bool G_XBOX_MODE = false;
		bool G_GAMETESTINGMODE = false;
		/// <summary>
		/// Read only when the constructor sets IsFullScreen, so changing it later has no effect
		/// unless the graphics settings are applied again.
		/// </summary>
		bool G_GAME_IN_FULL_SCREEN = false;

		float G_HUD_Baddie_Counter_Shaker = 0;

		// Model Loading Data
		Vector3 G_Camera_Pos = new Vector3(0f, 0f, 0f);
		Vector3 G_Camera_Direction = new Vector3(0f, 0f, 0f);
		Matrix G_Projection = Matrix.Identity;
		Matrix G_View = Matrix.Identity;
		Matrix G_World = Matrix.Identity;

		//Ambients and Effects and colors
		Vector3 C_FOG_COLOR_MAIN_GAME = new Vector3( 0.002f, 0.002f, 0.002f ) ;
		/// <summary>
		/// RGB channels in the 0 to 1 range; this fog is mostly green, against the near-black of
		/// the main game fog.
		/// </summary>
		Vector3 C_FOG_COLOR_GESTATION_GAME = new Vector3( 0.002f, 0.820f, 0.002f ) ;
		Vector3 G_Light_Ambient_Color = new Vector3( 0.3973f, 0.3973f, 0.3973f );
		/// <summary>
		/// Channels of 2.0 lie above the usual 0 to 1 range, so the torch brightens what it lights
		/// more than plain white would.
		/// </summary>
		Vector3 G_Light_Torch_Color = new Vector3( 1.0f, 1.0f, 1.0f ) * 2f;
		Vector3 G_Fog_Color = new Vector3( 0f, 0f, 0f ) ;
		int G_View_Range_MAX = 6;
		bool G_Fog_OnOff = true;
		float G_Fog_Start = 10.0f;
		float G_Fog_End = 48.0f;

		//Hint system to help the player out.
		string G_HUD_HintText = "";

		// Radar System
		int G_Radar_MAX_Amounts = 100 ;
		float G_Radar_Fade_Speed = 0.0051f;
		float G_Radar_ScaleDown = 0.2f;
		int G_Radar_PingCountdown = 0;
		int G_Radar_PingCountdown_MAX = 120;

		// Time and Random Seeds
		GameTime G_gameTime = new GameTime();
		float cameraArc = 0;
		float cameraRotation = 0;
		float cameraDistance = 100;

		int G_Frame_Counter = 0;
		int G_FPS_Rate = 0;
		GameTime G_GameTime_Current = new GameTime();
		Random G_Random = new Random();

		float G_Gravity_Value = 0f;

		// Menu System
		int G_Menu_SelectedOption = 1;

		// Game Setup
		int G_GameLevel = 1;
		int G_GraphicsSet_InUse = 0;

		// BOSS VARS
		int G_BOSS_ActiveBossCounter = 0;
		int G_Game_Mode = 100;

		//Points so we can work out the mins and maxs to draw.
		Vector2 Map_Area_Mins = new Vector2( 0,0 ) ;
		Vector2 Map_Area_Maxs = new Vector2( 0,0 ) ;

		PlayerIndex Player_Controller_Index = PlayerIndex.One;
		Vector2 Player_Velocity = new Vector2( 0,0 ) ;
		Vector2 Player_Accel = new Vector2( 0,0 ) ;
		Vector2 Player_DeAccel = new Vector2( 0,0 ) ;
		int Player_Total_XP = 0 ;
		float Player_Jump_Counter = 0 ;
		float Player_Bobbing_Counter = 0 ;

		// User Data
		int Game_State = 5;
		int Game_State_Previous = 5;
		int GameStarting_Countdown = 0;
		int G_GestationMode_Countdown = 0;
		int G_GestationMode_Countup = 0;

		int G_Map_Draw_Start_X = 0;
		int G_Map_Draw_Start_Y = 0;

		//CURRENT PLAYER STATUS
		int Player_Score = 0 ;
		int Player_Score_Gained = 0 ;
		float Player_Health = 100 ;
		float Player_Shield = 0 ;
		int Player_Lives = 9999;
		int Player_Death_Anim = -1 ;
		int Player_EndOfLevel_Anim = -1;
		int Player_OnGround = 0 ;
		int Player_UsingJetpack = 0 ;
		float Player_Movement_Speed = 2f ;
		float Player_Fuel = 0 ;
		float Player_Fuel_Decrease = 0.002f;
		/// <summary>
		/// 40 * 16 = 640; Player_Previous_X and Player_Previous_Y start at the same point, so the
		/// first frame sees no movement.
		/// </summary>
		float Player_X = (40 * 16) ;
		float Player_Y = 360f ;
		float Player_Respawn_X = 0;
		float Player_Respawn_Y = 0;
		float Player_Facing_Angle = 0 ;
		float Player_UpDown_Angle = 0 ;
		int Player_Direction_X = 1 ;
		float Player_Previous_X = (40 * 16) ;
		float Player_Previous_Y = 360f ;
		float Player_Anim_Walk_Frame = 0f ;
		float Player_Anim_Walk_Speed = 0.75f ;
		float Player_Gun_Angle = 0 ;
		int Player_Weapon_Primary = 1 ;
		int Player_Weapon_Primary_ChangeTo = 1 ;
		float Player_Weapon_Heat = 0 ;
		int Player_Weapon_BulletType = 1;
		float Player_Weapon_Reloading = 0 ;
		float Player_Weapon_Recoil = 0 ;
		float Player_Weapon_Aiming = 0 ;
		float Player_Stamina = 1.0f ;
		float Player_Is_Running = 0 ;
		float Player_Weapon_Ammo_Rifle = 0 ;
		float Player_Weapon_Ammo_Pistol = 0 ;
		float Player_Weapon_Ammo_Shotgun = 0 ;
		int Player_Weapon_Ammo_Rifle_Cartridge = 0 ;
		int Player_Weapon_Ammo_Pistol_Cartridge = 0 ;
		int Player_Weapon_Ammo_Shotgun_Cartridge = 0 ;
		float Player_Muzzle_Flashing = 0 ;
		MouseState Mouse_Current = new MouseState();
		KeyboardState Keys_Current = new KeyboardState();

		int G_Intro_Counter = 0;
		int G_GameCheat_Counter = 0 ;
		int G_EndOfLevel_Bonus_Flag = 0;
		int Editor_Wait_Countdown = 0;
		int G_Invert_Y_Axis = 1;
		float G_Rumble_PowerOnOff = 1f;
		int G_Rumble_FrameCountDown = 0;
		float G_Rumble_Low_Freq_Value = 0f;
		float G_Rumble_High_Freq_Value = 0f;
		int Editor_LevelNumber = 0;
		float Flag = 0 ;
		int G_LightMap_OnOff = 0;
		int G_IntroAnim_Counter = 0;
		string G_IntroAnim_Text = "";
		int G_Draw_LoadingDotsCounter = 0;
		Vector2 G_Draw_LoadingScreen = new Vector2( 0,0 ) ;
		float HeartMonitorFrame = 0;
		float HeartBeatFrame = 0;

		int G_Player_OnGround_Timer = 0;

		//Pickup data within the level
		int G_Total_Pickups_Crystals_StartAmount = 0 ;
		int G_Total_Pickups_DNA_StartAmount = 0 ;
		int G_Total_Pickups_Crystals = 0;
		int G_Total_Pickups_DNA = 0 ;
		int G_Baddies_Count = 0 ;
		int G_Baddies_Count_Previous = 0 ;

// XBL Storage
		public string G_Storage_XBL_UserID = "Guest";
		bool G_Storage_XBL_UserID_Flag_Guest = false;
		int G_StorageMode = -1;
		string G_Storage_Text = "";
#endregion
//---------------------------------------------------------------------------------------------

		public Game1()
		{
			// Every preference is set before ApplyChanges at the end, which commits the back
			// buffer size, depth format and window mode together.
			graphics = new GraphicsDeviceManager( this );
			Content.RootDirectory = "Content";
			graphics.PreferMultiSampling = true;
			// The preference stays, but no samples are asked for: MonoGame asks for 32, which Mesa
			// cannot give, and Mesa's software renderer crashes now and then drawing with 2 or 4.
			graphics.PreparingDeviceSettings += (sender, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 0;
			// A depth buffer is needed for the 3D models; the format also gives 8 stencil bits.
			graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
			graphics.PreferredBackBufferWidth = SCREEN_WIDTH_ACTUAL;
			graphics.PreferredBackBufferHeight = SCREEN_HEIGHT_ACTUAL;
			graphics.IsFullScreen = G_GAME_IN_FULL_SCREEN;
			graphics.ApplyChanges();
		}//end sub

		/// <summary>
		/// Order matters: Textures and G_Models must exist before base.Initialize, because
		/// base.Initialize runs LoadContent, which writes into Textures.
		/// </summary>
		protected override void Initialize()
		{
			if( G_XBOX_MODE == false )
			{
				Game_State = GAME_STATE_MENU_MAIN;
			}

			Initialize_Storage();

			HUD_Damage_GameInit();

			//Initialize the audio class
			GameAudio = new Audio() ;
			GameAudio.Init();

			// One long per map cell, indexed [x, y] over MAP_WIDTH by MAP_HEIGHT.
			Map_Data = new long[ MAP_WIDTH , MAP_HEIGHT ] ;

			Create_Baddies();

			Create_Particles_Setup();

			spriteBatch = new SpriteBatch( GraphicsDevice );

			//allocate max space for textures...
			Textures = new Texture2D[ 500 ] ;
			// 300 slots; Load_Game_Models uses indices up to 220 and leaves the rest null.
			G_Models = new Model[ 300 ] ;

			G_Radar_Values = new Vector3[ G_Radar_MAX_Amounts ] ;

			//set all highlevel radar to zero.
			Radar_ClearData();

			// bubble sort thing for the particles
			G_BubbleSort_Particles = new Class_BubbleSort() ;
			G_BubbleSort_Particles.Init();

			base.Initialize();
		}//end sub

#region LoadContent and FontLoad -z

		protected override void LoadContent()
		{
			// The first thing we do is load the model.
			currentModel = Content.Load<Model>("Models/Aliens/Alien_Crawler");
			// Now let's do the work that we hinted about earlier, namely
			// getting the SkinningData out of the model and creating
			// an AnimationPlayer for the model.
			SkinnedModel.SkinningData skinningData = currentModel.Tag as SkinnedModel.SkinningData;
			// The player is built from the skinning data stored in the model's Tag, so this model
			// must have been processed with that data attached.
			animationPlayer = new SkinnedModel.AnimationPlayer(skinningData);

			// Once that's done, we can get our animation clip by name and
			// tell the AnimationPlayer to play it.
			SkinnedModel.AnimationClip clip = skinningData.AnimationClips["Take 001"];
			animationPlayer.StartClip(clip);
			spriteBatch = new SpriteBatch(GraphicsDevice);

			//Load the logo and the letters spritesheet from Content.
			Textures[ 106 ] = Content.Load<Texture2D>("..\\Content\\Textures\\UI\\brivevo_logo");
			Textures[ 140 ] = Content.Load<Texture2D>("..\\Content\\Fonts\\Letters_Spritesheet");

			//--load the font we will be using to be wrote on the screen
			TextFont_1 = Content.Load<SpriteFont>("..\\Content\\Fonts\\SmallText1");
			TextFont_2 = Content.Load<SpriteFont>("..\\Content\\Fonts\\BigText1");
			TextFont_3 = Content.Load<SpriteFont>("..\\Content\\Fonts\\VERYBigText1") ;
		}//end sub

 /// <summary>
 /// Fills G_Models by fixed slot number, so the number a model sits under matters, not load order;
 /// it needs Initialize to have allocated G_Models.
 /// </summary>
 public void Load_Game_Models()
 {

 G_Model_Box = Content.Load< Model >("Models/Block_1" );
 // Sized from this model's bone count, so it has to be reallocated if a model with a different
 // bone count is put here.
 G_boneTransforms = new Matrix[ G_Model_Box.Bones.Count ];

 G_Model_Floor1 = Content.Load< Model >("Models/Floor_Block_1" );
 G_boneTransforms2 = new Matrix[ G_Model_Floor1.Bones.Count ];

 // C# has no octal literals, so the leading zeros change nothing: 010 is slot ten.
 G_Models[ 001 ] = Content.Load< Model >("Models/Rifle_Arms" );
 G_Models[ 002 ] = Content.Load< Model >("Models/Rifle_Model" );
 // ContentManager caches loads by asset name, so this slot and G_Model_Box hold the same model
 // instance.
 G_Models[ 003 ] = Content.Load< Model >("Models/Block_1" );
 G_Models[ 004 ] = Content.Load< Model >("Models/Floor_Block_1" );
 G_Models[ 005 ] = Content.Load< Model >("Models/Alien_Crawler_Static" );

 G_Models[ 006 ] = Content.Load< Model >("Models/Player_Model" );
 G_Models[ 007 ] = Content.Load< Model >("Models/Pistol_Arm" );
 G_Models[ 008 ] = Content.Load< Model >("Models/Pistol" );
 G_Models[ 009 ] = Content.Load< Model >("Models/Muzzle_Flash_Object" );
 G_Models[ 010 ] = Content.Load< Model >("Models/Medkit" );
 G_Models[ 011 ] = Content.Load< Model >("Models/Shot_Gun_Arms" );
 G_Models[ 012 ] = Content.Load< Model >("Models/Shot_Gun" );
 G_Models[ 013 ] = Content.Load< Model >("Models/Rifle_LEDS" );
 G_Models[ 020 ] = Content.Load< Model >("Models/Rifle_Collectable" );
 G_Models[ 021 ] = Content.Load< Model >("Models/Shotgun_Collectable" );

//Load the alien baddies
 G_Models[ 061 ] = Content.Load< Model >("Models/Aliens/Alien_Crawler" );
 G_Models[ 062 ] = Content.Load< Model >("Models/Aliens/Alien_Walker_2" );
 G_Models[ 063 ] = Content.Load< Model >("Models/Aliens/Alien_Jellyfish" );
 G_Models[ 064 ] = Content.Load< Model >("Models/Aliens/Alien_Crab" );
 G_Models[ 065 ] = Content.Load< Model >("Models/Aliens/Slug" );
 G_Models[ 066 ] = Content.Load< Model >("Models/Aliens/Alien_Walker_3" );
 G_Models[ 067 ] = Content.Load< Model >("Models/Aliens/Alien_Humanoid" );
 G_Models[ 068 ] = Content.Load< Model >("Models/Aliens/Torso_Alien" );

// Doors and anims and other level data
 G_Models[ 080 ] = Content.Load< Model >("Models/Aliens/Alien_Gestation_Animated" );

// New level design - 100s upwards
 G_Models[ 090 ] = Content.Load< Model >("Models/Wall/Building_Top_N" );
 G_Models[ 091 ] = Content.Load< Model >("Models/Wall/Corner_Block_N" );
 G_Models[ 092 ] = Content.Load< Model >("Models/Wall/Corner_Block_Tall" );
 G_Models[ 093 ] = Content.Load< Model >("Models/Wall/Corner_Panel_N" );
 G_Models[ 094 ] = Content.Load< Model >("Models/Wall/Corner_Panel_Tall" );
 G_Models[ 112 ] = Content.Load< Model >("Models/Other/Multi_Crates_1" );
 G_Models[ 113 ] = Content.Load< Model >("Models/Other/Multi_Crates_2" );
 G_Models[ 114 ] = Content.Load< Model >("Models/Other/Multi_Crates_3" );
 G_Models[ 115 ] = Content.Load< Model >("Models/Other/Multi_Crates_4" );
 G_Models[ 116 ] = Content.Load< Model >("Models/Other/Nest_N" );
 G_Models[ 117 ] = Content.Load< Model >("Models/Other/Workstation" );
 G_Models[ 118 ] = Content.Load< Model >("Models/Other/Pillar_1" );
 G_Models[ 119 ] = Content.Load< Model >("Models/Other/Gun_Rack_N" );
 G_Models[ 123 ] = Content.Load< Model >("Models/Other/Control_Panel_N" );
 G_Models[ 127 ] = Content.Load< Model >("Models/Other/pipes_1_N" );
 G_Models[ 131 ] = Content.Load< Model >("Models/Other/ceiling_fan" );
 G_Models[ 132 ] = Content.Load< Model >("Models/Other/Viewing_Station_1_N" );
 G_Models[ 136 ] = Content.Load< Model >("Models/Other/Cryogenic_Chamber_N" );
 G_Models[ 140 ] = Content.Load< Model >("Models/Other/Workstation" );
 G_Models[ 144 ] = Content.Load< Model >("Models/Other/Toilet" );
 G_Models[ 148 ] = Content.Load< Model >("Models/Other/Double_Bed" );
 G_Models[ 152 ] = Content.Load< Model >("Models/Other/Bunk_Bed" );
 G_Models[ 156 ] = Content.Load< Model >("Models/Other/Pillar_2_N" );
 G_Models[ 160 ] = Content.Load< Model >("Models/Wall/Airlock_Centre_Door" );
 G_Models[ 161 ] = Content.Load< Model >("Models/Wall/Airlock_Rotate_Door" );
 G_Models[ 162 ] = Content.Load< Model >("Models/Wall/Airlock_Left_Door" );
 G_Models[ 163 ] = Content.Load< Model >("Models/Wall/Airlock_Right_Door" );
 G_Models[ 164 ] = Content.Load< Model >("Models/Other/Small_Robot_N" );
 G_Models[ 168 ] = Content.Load< Model >("Models/Other/Table_1_N" );
 G_Models[ 172 ] = Content.Load< Model >("Models/Other/Sliding_Door_N" );
 G_Models[ 176 ] = Content.Load< Model >("Models/Other/Alien_Growth_N" );
 G_Models[ 180 ] = Content.Load< Model >("Models/Other/Lockers_N" );
 G_Models[ 184 ] = Content.Load< Model >("Models/Other/Lockers_2_N" );
 G_Models[ 188 ] = Content.Load< Model >("Models/Other/Autopsy_Table" );
 G_Models[ 189 ] = Content.Load< Model >("Models/Other/Alien_Autopsy" );
 G_Models[ 192 ] = Content.Load< Model >("Models/Other/Dead_Player_1" );
 G_Models[ 196 ] = Content.Load< Model >("Models/Other/Dead_Player_2" );
 G_Models[ 200 ] = Content.Load< Model >("Models/Other/Boulders_1" );
 G_Models[ 208 ] = Content.Load< Model >("Models/Other/Plant_1" );
 G_Models[ 212 ] = Content.Load< Model >("Models/Other/Plant_2" );
 G_Models[ 216 ] = Content.Load< Model >("Models/Other/Plant_3" );
 G_Models[ 220 ] = Content.Load< Model >("Models/Other/Plant_4" );

 }//end sub

#endregion

/// <summary>
/// Particle Stuff
/// </summary>
        private void Update_Particles()
        {
            System.Random RND = new System.Random();
            // Counting restarts each call, so G_Particle_Count reflects only this frame.
            G_Particle_Count = 0;

            //Clear the Bubblesort Arrays first.
            G_BubbleSort_Particles.ClearALL();

            float Particle_DistanceFromPlayer = 0;

            for ( short I = 0 ; I < PARTICLE_MAX_DATA ; I++ )
            {
                if ( Particle_Data[ I ].Image > 0 )
                {
                    // Decremented before the test, so a particle with CountDown 1 is freed this
                    // frame without moving again.
                    Particle_Data[ I ].CountDown--;
                    if ( Particle_Data[ I ].CountDown <= 0 )
                    {
                        Particle_Data[ I ].Image = 0;
                        // Parked far off the map as well as freed, so any code reading its
                        // position finds it nowhere near play.
                        Particle_Data[ I ].Coords = new Vector2( - 10000f, - 10000f );
                    }
                    else
                    {
                        // Measured before this frame's movement, so the sorter gets start-of-frame
                        // distances.
                        Particle_DistanceFromPlayer = ( Particle_Data[ I ].Coords - new Vector2( Player_X , Player_Y ) ).Length();

                        // 4 * 112 = 448 units; particles at or past this radius are dropped
                        // instead of updated.
                        if ( Particle_DistanceFromPlayer < ( 4f * 112f ) )
                        {
                            G_Particle_Count++;

                            G_BubbleSort_Particles.SetDataValue( I , Particle_DistanceFromPlayer );
                            // Coords is the flat map position; Coords_Y is a separate height with
                            // its own Velocity_Y.
                            Particle_Data[ I ].Coords = Particle_Data[ I ].Coords + Particle_Data[ I ].Velocity;
                            Particle_Data[ I ].Coords_Y = Particle_Data[ I ].Coords_Y + Particle_Data[ I ].Velocity_Y;

                            //Scaling/size particles
                            if ( Particle_Data[ I ].TypeOfParticle == Class_Particles.PARTICLE_FIRE_1  ) //Boss shooting
                            {
                                // Grows 0.1% a frame, with a floor of 0.05. Alpha falls 2.5% a
                                // frame, so 1.0 becomes about 0.49 after 28 frames.
                                Particle_Data[ I ].Size = Particle_Data[ I ].Size * 1.001f;
                                if ( Particle_Data[ I ].Size < 0.05f )
                                {
                                    Particle_Data[ I ].Size = 0.05f;
                                }
                                Particle_Data[ I ].AlphaValue = Particle_Data[ I ].AlphaValue * 0.975f;

                            }
                            // The flash is repositioned from the player every frame, overriding
                            // the velocity move above, so it stays on the muzzle as the player
                            // turns.
                            if ( Particle_Data[ I ].TypeOfParticle == Class_Particles.PARTICLE_GUN_FLASH_1  ) //player firing gun
                            {
                                Vector2 PlayerMuzzleLocation = new Vector2( Player_X , Player_Y );
                                // 18 units along (sin, -cos) of the facing angle, then 1.99 units
                                // along the perpendicular (cos, sin); at angle 0 that puts it 1.99
                                // right and 18 up, Y being negative upward.
                                PlayerMuzzleLocation.X = PlayerMuzzleLocation.X + ( float )System.Math.Sin( Player_Facing_Angle ) * 18f;
                                PlayerMuzzleLocation.Y = PlayerMuzzleLocation.Y + -( float )System.Math.Cos( Player_Facing_Angle ) * 18f;
                                PlayerMuzzleLocation.Y = PlayerMuzzleLocation.Y + ( float )System.Math.Sin( Player_Facing_Angle ) * 1.99f;
                                PlayerMuzzleLocation.X = PlayerMuzzleLocation.X + ( float )System.Math.Cos( Player_Facing_Angle ) * 1.99f;
                                Particle_Data[ I ].Coords = PlayerMuzzleLocation;
                            }
                            if ( Particle_Data[ I ].TypeOfParticle == Class_Particles.PARTICLE_BADDIE_HIT_1  ) //Exploding debris
                            {
                                // Next(-100, 100) returns -100 to 99, and integer division by 50
                                // turns it into a whole-number shift of -2 to 1 on each axis, a
                                // small jitter.
                                Particle_Data[ I ].Coords.X = Particle_Data[ I ].Coords.X - ( RND.Next(- 100 , + 100 ) / 50 );
                                Particle_Data[ I ].Coords.Y = Particle_Data[ I ].Coords.Y - ( RND.Next(- 100 , + 100 ) / 50 );

                                // With the common step above, height advances by Velocity_Y twice
                                // per frame while Velocity_Y falls 0.01 a frame, so debris rises,
                                // then drops, and is freed once below -18.
                                Particle_Data[ I ].Coords_Y = Particle_Data[ I ].Coords_Y + Particle_Data[ I ].Velocity_Y;
                                Particle_Data[ I ].Velocity_Y = Particle_Data[ I ].Velocity_Y - 0.01f;
                                if ( Particle_Data[ I ].Coords_Y < - 18 )
                                {
                                    Particle_Data[ I ].Image = 0;
                                }
                                // Grows 2% a frame up to a 0.6 cap, so 0.3 reaches it in about 35
                                // frames; alpha falls 13% a frame, halving in about 5.
                                Particle_Data[ I ].Size = Particle_Data[ I ].Size * 1.02f;
                                if ( Particle_Data[ I ].Size > 0.600 )
                                {
                                    Particle_Data[ I ].Size = 0.6f;
                                }

                                Particle_Data[ I ].AlphaValue = Particle_Data[ I ].AlphaValue * 0.87f;

                            }
                            if ( Particle_Data[ I ].TypeOfParticle == Class_Particles.PARTICLE_BULLET_1  ) //player bullet
                            {
                                // Damage drops 2 a frame while above C_RIFLE_DAMAGE; since the
                                // step is 2, it can settle one below that value.
                                if ( Particle_Data[ I ].HitDamage > C_RIFLE_DAMAGE)
                                {
                                    Particle_Data[ I ].HitDamage = Particle_Data[ I ].HitDamage - 2; //make them gradually dissapate
                                }
                                //check if the player bullet cartridge has hit anything
                                if ( Check_Baddie_Collision( Particle_Data[ I ].Coords , 16 , Particle_Data[ I ].HitDamage ) != - 1 )
                                {

                                    Particle_Data[ I ].Image = 0;

                                }
                                // A nonzero map result also frees the bullet; both checks run even
                                // when the first has already freed it.
                                if ( Check_Map_Collision( Particle_Data[ I ].Coords ) != 0 ) //also check the map for collision!
                                {
                                    Particle_Data[ I ].Image = 0;

                                }

                            }


                        }//end if distance is inside what we want
                        else
                        {
                            // Image -1 fails the Image > 0 test just as 0 does, so the update and
                            // draw loops skip it, and it gets no sorter entry this frame.
                            Particle_Data[ I ].Image = - 1;
                            Particle_Data[ I ].Coords = new Vector2( - 10000f, - 10000f );
                        }

                    }//end ifs countdown is zero or not.
                }

            }//end For loop

            //Sort the arrays here!
            G_BubbleSort_Particles.SortBubbleData();

        }//end sub


        //------------------------------------------------------------------------------------------------------
        private void Draw_Particles()
        {

            int I = 0;
            int N = 0;
            int L = 0;
            float R = 0;
            System.Random RND = new System.Random();
            SpriteEffects Flip = SpriteEffects.None;
            int X = 0;
            int Y = 0;
            int TX = 0;
            int TY = 0;
            int TW = 0;
            int TH = 0;

            int Draw_Width = 0;
            int Draw_Height = 0;

            spriteBatch.Begin(SpriteSortMode.Deferred , BlendState.AlphaBlend ) ;

            for (  N = 0 ; N < PARTICLE_MAX_DATA ; N++ )
            {

                if ( Particle_Data[ N ].Image > 0 )
                {
                    // Zero or negative DirectionX mirrors the sprite.
                    if ( Particle_Data[ N ].DirectionX > 0 )
                    {
                        Flip = SpriteEffects.None;
                    }
                    else
                    {
                        Flip = SpriteEffects.FlipHorizontally;
                    }

                    L = 15;
                    I = Particle_Data[ N ].Image - 1;
                    R = 0;
                    // Image is 1-based into a 16-wide grid of 64-pixel cells: Image 18 gives I 17,
                    // so the cell starts at (64, 64).
                    TX = I % 16 * 64;
                    TY = I / 16 * 64;
                    TW = 64;
                    TH = 64;
                    // Size is in whole pixels and drawn square. A size below 1, such as the 0.6
                    // cap on debris, is a scale of the 64x64 cell, as Draw_3D_Particles scales a
                    // one-block model by it, so debris at 0.6 is 38 pixels wide.
                    Draw_Width = ( int ) ( Particle_Data[ N ].Size < 1 ? Particle_Data[ N ].Size * 64 : Particle_Data[ N ].Size );
                    Draw_Height = Draw_Width;

                    //Water splash particle
                    if ( Particle_Data[ N ].TypeOfParticle == Class_Particles.PARTICLE_BADDIE_PARTS_1  )
                    {
                        // Cell 170 on texture slot 70 starts at (640, 640). Rotation is CountDown
                        // / 14 radians, so the part turns as its countdown falls.
                        L = 70;
                        I = 170;
                        R = Particle_Data[ N ].CountDown / 14f;
                        TX = I % 16 * 64;
                        TY = I / 16 * 64;
                    }
                    //falling door bit thing
                    if ( Particle_Data[ N ].TypeOfParticle == Class_Particles.PARTICLE_ORB_1  )
                    {
                        L = 15;
                        I = 20;
                        // Rotation is CountDown / 4 radians, so this spins faster than the parts
                        // above, always from the fixed cell at (128, 0) on slot 15.
                        R = Particle_Data[ N ].CountDown / 4f;
                        TX = 128;
                        TY = 0;
                        TW = 64;
                        TH = 64;
                    }
                    Color ParticleLit = Color.White;
                    // Multiplying a Color by a float scales all four channels, so with AlphaBlend
                    // the sprite fades evenly as AlphaValue drops.
                    ParticleLit = ParticleLit * Particle_Data[ N ].AlphaValue;
                    X = ( int ) Particle_Data[ N ].Coords.X - G_Map_Draw_Start_X;
                    Y = ( int ) Particle_Data[ N ].Coords.Y - G_Map_Draw_Start_Y;

                    // The origin (32, 32) is the centre of the 64x64 source cell, so the sprite is
                    // centred on X, Y and rotates about its centre. Deferred mode draws in
                    // submission order, which here is slot order.
                    spriteBatch.Draw(Textures[L] , new Rectangle(X , Y , Draw_Width , Draw_Height) , new Rectangle( TX , TY , TW , TH ) , ParticleLit , R , new Vector2( 32f, 32f ) , Flip , 0f);
                }
            }//end if less than max for loop

            spriteBatch.End();
        }//end sub

 //---------------------------------------------------------------

 }
}
