namespace Blaster
{
	#region Using Statements
	using System.IO.IsolatedStorage;
	using Microsoft.Xna.Framework.Media;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.GamerServices;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Audio;
	using Microsoft.Xna.Framework.Storage;
	#endregion
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		#region Class C_HUD_Damage_Data

		public class HUD_Damage_Data_Class
		{
		    /// <summary>
		    /// 0 means hidden and 1 means shown. It is an int flag rather than a bool.
		    /// </summary>
		    public int Active = 0;          // 0 = not active, 1 = active
		    public Vector2 Coords = new Vector2(0, 0);
		    /// <summary>
		    /// This is the remaining display time of the damage marker on the HUD.
		    /// </summary>
		    public int CountDown = 0;       // use this countdown/timer of HUD display

		    public HUD_Damage_Data_Class()
		    {
		        Active = 0;
		        Coords = new Vector2(0,0);
		        CountDown = 0;
		    }// end HUD_Damage_Data_Class

		}// end HUD_Damage_Data_Class


		#endregion
		#region Class  -  C_Ui



		private class UI
		{
			
			/// <summary>
		    /// Constructor
		    /// </summary>
		    public UI()
		    {
		    
			}//end Constructor
		
		}

		#endregion
		
		#region Class - Editor



		private class Editor
		{

			/// <summary>
		    /// Constructor
		    /// </summary>
		    public Editor()
		    {
		    }// end Constructor
		}

		#endregion
		#region Class  - Audio
		/// <summary>
		/// This is a class that deals with all the game audio - FX, music, voices.
		/// </summary>
		private class Audio
		{
		  
		    //copy of the enumerations to use here locally
		    public const int PLAYER_FOOTSTEPS = 10;
		    public const int PLAYER_DEATH = 20;
		    public const int PLAYER_JETPACK = 30;
		    public const int PLAYER_HEARTBEAT = 40;
		    // DEBUG sounds
		    public const int BEEP_2 = 50;
		    public const int RADAR_BEEP = 60;
		
		    // MENUS
		    public const int MENU_UP = 110;
		    public const int MENU_DOWN = 120;
		    public const int MENU_SELECT = 130;
		    public const int MENU_BACK = 140;
		
		    // WEAPON FX 200
		    public const int WEAPON_RIFLE = 210;
		    public const int WEAPON_PISTOL = 212;
		    public const int WEAPON_SHOTGUN = 214;
		    public const int WEAPON_RIFLE_CLICK = 220;
		
		
		    // GAME 400
		    public const int GAME_BEGIN = 400;
		    public const int GAME_GAMEOVER = 410;
		    public const int GAME_SWITCH_1 = 420;
		    public const int GAME_SWITCH_2 = 430;
		    public const int GAME_BEAM = 440;
		    public const int GAME_COLLECT_1 = 450;
		
		
		    // BADDIES 500
		    public const int BADDIE_DEATH_1 = 510;
		    public const int BADDIE_DEATH_2 = 520;
		    public const int BADDIE_DEATH_3 = 530;
		    public const int BADDIE_DEATH_4 = 540;
		    public const int BADDIE_DEATH_5 = 550;
		    public const int BADDIE_DEATH_6 = 560;
		    public const int BADDIE_DEATH_7 = 570;
		    public const int BADDIE_DEATH_8 = 580;
		
		    // Baddie Anim effects triggered at particular frames 600
		    public const int BADDIE_1_FRAME_1 = 600;
		    public const int BADDIE_1_FRAME_8 = 610;
		    public const int BADDIE_7_FRAME_1 = 620;
		    public const int BADDIE_7_FRAME_8 = 630;
		
		
		    // AMBIENT
		    public const int AMBIENT_SCREAM_1 = 6000;
		    public const int AMBIENT_SCREAM_2 = 6010;
		
		    public const int DOOR_OPEN = 10000;
		    public const int DOOR_CLOSE = 10010;
		   
		    Cue GameMusic_Cue;
		    Cue G_Audio_Jetpack_Cue;
		
			AudioEngine Audio_Engine;
			SoundBank Audio_SoundBank;
			WaveBank Audio_WaveBank;
						
			
			

		    /// <summary>
		    /// Initialise Audio - gets called at the starting
		    /// </summary>
		    public void Init()
		    {
				
				// The engine must be created first because both banks take it as their owner. The
				// wave bank holds the audio data that the sound bank's cues play, so both must
				// exist before GetCue is called.
				Audio_Engine = new AudioEngine("Content\\Audio\\OverKILL.xgs");
				Audio_SoundBank = new SoundBank(Audio_Engine, "Content\\Audio\\Sound Bank.xsb");
				Audio_WaveBank = new WaveBank(Audio_Engine, "Content\\Audio\\Wave Bank.xwb");
				// The game always starts on track 1. Music_SetTrack is what changes it afterwards.
				GameMusic_Cue = Audio_SoundBank.GetCue("Alien_Overkill_Track_1");
				GameMusic_Cue.Play();
		        // When music is switched off, the cue is played and then paused at once rather
		        // than never started. This leaves a live cue that Music_PlayPause can later
		        // Resume.
		        if (GameMusicOnOff == 0)GameMusic_Cue.Pause(); 
		
		        // This runs one Update straight away so the jetpack state and the engine are
		        // ticked before the first frame.
		        Update();
		
			}// end Init
		

		    /// <summary>
		    /// Update - used here for the sound that needs to loop like the Jetpack effect
		    /// </summary>
		    public void Update()
		    {
		        JetPack_PlayPause(G_JetPack_Shouldbe_OnOff);
		        // XACT needs AudioEngine.Update called regularly for cues to advance and be
		        // cleaned up. This method is the place that does it each time it is called.
		        Audio_Engine.Update();
		  
		    }
		
		    /// <summary>
		    /// Play the selected sound based on an Int letting this method know which sound.
		    /// </summary>
		    /// <param name="PlayID"></param>
		    public void Play(int PlayID)
		    {
		        // Each ID is tested on its own line rather than in an else chain. An ID matching
		        // several constants plays every matching cue, and an ID matching none plays
		        // nothing.
		        if (PlayID == MENU_BACK) Audio_SoundBank.PlayCue("beep_1");
		        if (PlayID == MENU_UP) Audio_SoundBank.PlayCue("beep_2");
		        if (PlayID == MENU_DOWN) Audio_SoundBank.PlayCue("beep_2");
		        if (PlayID == BEEP_2) Audio_SoundBank.PlayCue("beep_2");
		
		        if (PlayID == WEAPON_RIFLE) Audio_SoundBank.PlayCue("rifle_1");
		        if (PlayID == WEAPON_PISTOL) Audio_SoundBank.PlayCue("pistol_1");
		        if (PlayID == WEAPON_SHOTGUN) Audio_SoundBank.PlayCue("shotgun_1");
		        if (PlayID == WEAPON_RIFLE_CLICK) Audio_SoundBank.PlayCue("click_1");
		
		        // BADDIES DEATH SOUNDS
		        if (PlayID == BADDIE_DEATH_1) Audio_SoundBank.PlayCue("Crawler_Die");
		        if (PlayID == BADDIE_DEATH_2) Audio_SoundBank.PlayCue("Alien_Walker_Death");
		        if (PlayID == BADDIE_DEATH_3) Audio_SoundBank.PlayCue("Jellyfish_Die");
		        if (PlayID == BADDIE_DEATH_4) Audio_SoundBank.PlayCue("Crab_Die");
		        if (PlayID == BADDIE_DEATH_6) Audio_SoundBank.PlayCue("Big_Mouth_Alien_Die");
		        if (PlayID == BADDIE_DEATH_7) Audio_SoundBank.PlayCue("Humanoid_Die");
		        if (PlayID == BADDIE_DEATH_8) Audio_SoundBank.PlayCue("Torso_Die");
		
		
		
		        //////////  Baddies Animation Ticks
		        if (PlayID == BADDIE_1_FRAME_1) Audio_SoundBank.PlayCue("Alien_Crawler_Frame_1");
		        if (PlayID == BADDIE_1_FRAME_8) Audio_SoundBank.PlayCue("Alien_Crawler_Frame_8");
		        if (PlayID == BADDIE_7_FRAME_1) Audio_SoundBank.PlayCue("Humanoid_Frame_1");
		        if (PlayID == BADDIE_7_FRAME_8) Audio_SoundBank.PlayCue("Humanoid_Frame_8");



		        if (PlayID == RADAR_BEEP) Audio_SoundBank.PlayCue("beep_1");

		        if (PlayID == PLAYER_FOOTSTEPS) Audio_SoundBank.PlayCue("footsteps_1");
		        if (PlayID == PLAYER_HEARTBEAT) Audio_SoundBank.PlayCue("heat_beat_1");
		        if (PlayID == PLAYER_DEATH) Audio_SoundBank.PlayCue("human_death_2");
			
				if (PlayID == AMBIENT_SCREAM_1) Audio_SoundBank.PlayCue("ambient_scream_1");
				if (PlayID == AMBIENT_SCREAM_2) Audio_SoundBank.PlayCue("ambient_scream_2");
			
				if (PlayID == DOOR_OPEN) Audio_SoundBank.PlayCue("Door_Open");
				if (PlayID == DOOR_CLOSE) Audio_SoundBank.PlayCue("Door_Close");
		    }
		
		    public void Music_SwapPaused()
		    {
		        // This toggles between 0 and 1, for example 1 becomes 0 and 0 becomes 1. It keeps
		        // that meaning only while GameMusicOnOff holds 0 or 1.
		        GameMusicOnOff = 1 - GameMusicOnOff;
		        // The flag is flipped first so that Music_PlayPause acts on the new state.
		        Music_PlayPause();
		
		    } // end Music_SwapPaused

		    /// <param name="MusicTrack"></param>
		    public void Music_SetTrack(int MusicTrack)
		    {
		        // make sure music track is between the allowed range
		        if (MusicTrack < 1) MusicTrack = 1;
		        // Out-of-range input is clamped rather than rejected. For example, 0 becomes track
		        // 1 and 7 becomes track 4.
		        if (MusicTrack > 4) MusicTrack = 4;


		        // The old cue is stopped before the reference is replaced. Otherwise it would keep
		        // playing with nothing left holding it.
		        if (GameMusic_Cue != null)GameMusic_Cue.Stop(AudioStopOptions.Immediate);
		
		
		        if (MusicTrack == 1) GameMusic_Cue = Audio_SoundBank.GetCue("Alien_Overkill_Track_1");
		        // Tracks 2, 3 and 4 all fetch the same cue name, so selecting any of them gives
		        // the same music.
		        if (MusicTrack == 2) GameMusic_Cue = Audio_SoundBank.GetCue("music_1");
		        if (MusicTrack == 3) GameMusic_Cue = Audio_SoundBank.GetCue("music_1");
		        if (MusicTrack == 4) GameMusic_Cue = Audio_SoundBank.GetCue("music_1");
		

		        // The new cue is always started, even when music is off, so that a later Resume
		        // has a cue to act on.
		        GameMusic_Cue.Play();
		
		        // switch on/off check - the track is paused straight away when music is switched off
		        if (GameMusicOnOff == 0)GameMusic_Cue.Pause(); 
		
		    } // end Music_SetTrack


		    public void Music_PlayPause()
		    {
		        // Any value other than 0 or 1 leaves the cue untouched.
		        if (GameMusicOnOff == 0) GameMusic_Cue.Pause();
		        if (GameMusicOnOff == 1) GameMusic_Cue.Resume();
		    }
		
		
		    /// <summary>
		    /// 1 means music on, 0 means off. Init, Music_SetTrack and Music_PlayPause all read it.
		    /// </summary>
		    public int GameMusicOnOff = 1;


			
			

		    /// <summary>
		    /// Update passes this to JetPack_PlayPause every tick, so setting the flag is how the
		    /// looping jetpack sound is requested.
		    /// </summary>
		    public bool G_JetPack_Shouldbe_OnOff = false;
			
		    public void JetPack_PlayPause(bool Play_TrueFalse)
		    {
		       
			}// end Jetpack PlayPause
			
		
		}// end Class Audio
		#endregion
		#region Class - C_BubbleSort - work in progress - uses a lot of CPU
		/// <summary>
		/// This sort will sort particles into distance order.
		/// The BubbleArray data will be used with the Particle Reference to sort out
		/// the order in which to draw the Particles - starts from the  Control System. 
		/// The Data is not used in the Sorting. 
		/// But it could of course if needs be.
		/// The array methods determine the reference and distance to the player,
		/// before sorting it.
		/// </summary>
		public class Class_BubbleSort
		{

			/// <summary>
			/// This is the fixed capacity. Init fills every slot with an object, so entries are
			/// never null after construction.
			/// </summary>
			public const int MAX_Bubbles = 250;
			public Class_BubbleSort_Data[] BubbleData = new Class_BubbleSort_Data[MAX_Bubbles];


			/// <summary>
			/// Constructor
			/// </summary>
			public Class_BubbleSort()
			{
				Init();
			}

			/// <summary>
			/// Init
			/// </summary>
			public void Init()
			{
				for (int i = 0; i < MAX_Bubbles; i++)
				{
					BubbleData[i] = new Class_BubbleSort_Data();
					
				}
				// Every slot starts empty: REF -1 marks a free slot, and the distance is 99999.
				ClearALL();
			}// end Init
			
			
			/// <summary>
			/// Clear BubbleData
			/// </summary>
			public void ClearALL()
			{
				for (int i = 0; i < MAX_Bubbles; i++)
				{
					// A REF of -1 is what FindSpace treats as free.
					BubbleData[i].Bubble_Item_REF = -1;
					BubbleData[i].Distance = 99999;
				}
			}//end ClearALL

			
			/// <summary>
			/// Set the Bubble Data
			/// </summary>
			/// <param name="REF_Item"></param>
			/// <param name="Distance"></param>
			public void SetDataValue(int REF_Item, float Distance)
			{
				// This takes the first slot whose REF is -1. When every slot is in use, FindSpace
				// returns 0 and slot 0 is overwritten.
				int i = FindSpace();
				BubbleData[i].Bubble_Item_REF = REF_Item;
				BubbleData[i].Distance = Distance;
			}// end SetDataValue


			/// <summary>
			/// Sorts BubbleData_Array in order of 
			/// distance from player. Farthest first.
			/// </summary>
			public void SortBubbleData()
			{

				// The passes repeat until a full pass makes no swap, which means the order is
				// stable.
				bool Swapped = true;
				int temp = 0;
				float distanceR1 = 0;
				float distanceR2 = 0;
				while (Swapped)
				{
					Swapped = false;
					// This compares each slot with the next one. The last index compared is 248
					// against 249, so the loop stays inside the 250-slot array.
					for (int i = 0; i < 249; i++)
					{
						// A pass only swaps from slots that hold an item reference.
						if (BubbleData[i].Bubble_Item_REF != -1)
						{
							distanceR1 = BubbleData[i].Distance;
							distanceR2 = BubbleData[i + 1].Distance;
							// Larger distances move toward index 0. For example, distances 5, 20
							// become 20, 5, so the farthest item is drawn first.
							if (distanceR1 < distanceR2)
							{
								Swapped = true;
								// Distance and REF are swapped together so each reference stays
								// paired with its own distance.
								BubbleData[i].Distance = distanceR2;
								BubbleData[i + 1].Distance = distanceR1;
								temp = BubbleData[i].Bubble_Item_REF;
								BubbleData[i].Bubble_Item_REF = BubbleData[i + 1].Bubble_Item_REF;
								BubbleData[i + 1].Bubble_Item_REF = temp;
							}
						}
					}
				}
				

			}// end SortBubbleData

			/// <summary>
			/// Find Free Space
			/// </summary>
			/// <returns></returns>
			public int FindSpace()
			{
				for (int i = 0; i < MAX_Bubbles; i++)
				{
					// This returns the lowest free index, so items fill from the front.
					if (BubbleData[i].Bubble_Item_REF == -1)
					{
						return i;
					}
					
				}
				// 0 is returned both when slot 0 is free and when no slot is free.
				return 0;
			}// end Find Space
		  
		
			public class Class_BubbleSort_Data
			{
				public float Distance = 0;
				public int Bubble_Item_REF = 0;




				public Class_BubbleSort_Data()
				{
				}
			} // end Class_BubbleSort_Data
		}// end Class_BubbleSort
		#endregion
		#region Class - Particle Effects



		private class Class_Particles
		{
			
		    // particle effects

		    public const int PARTICLE_GUN_FLASH_1 = 10;
		    public const int PARTICLE_GUN_FLASH_2 = 20;
		    public const int PARTICLE_GUN_SMOKE_1 = 30;
		    public const int PARTICLE_GUN_SMOKE_2 = 40;

		    public const int PARTICLE_JETPACK_1 = 50;
		    public const int PARTICLE_BULLET_1 = 60;
		    public const int PARTICLE_BULLET_2 = 61;
		    public const int PARTICLE_BULLET_BADDIE_1 = 70;
		    public const int PARTICLE_BADDIE_HIT_1 = 80;
		    public const int PARTICLE_CIRCULAR_SAW_1 = 90;
		    public const int PARTICLE_FLAMETHROWER_FIRE_1 = 95;
		    public const int PARTICLE_FIRE_1 = 100;
		    public const int PARTICLE_FIRE_2 = 110;
		    public const int PARTICLE_FIRE_3 = 120;
		    public const int PARTICLE_FIRE_BUNSEN = 130;
		    public const int PARTICLE_ORB_1 = 140;

		    /// <summary>
		    /// The XP particle IDs encode their value after 2000, for example 2050 for 50 XP.
		    /// </summary>
		    public const int PARTICLE_20XP = 2020;
		    public const int PARTICLE_50XP = 2050;
		    public const int PARTICLE_100XP = 2100;
		    public const int PARTICLE_200XP = 2200;
		    public const int PARTICLE_400XP = 2400;

		    // 1000 or 3000 +
		    public const int PARTICLE_BADDIE_PARTS_1 = 1000;




		    public int TypeOfParticle = 0;
		    public int Image = 0;
		    public Vector2 Coords = new Vector2(0, 0);
		    public float Coords_Y = 0;
		    public int CountDown = 0;
		    public int DirectionX = 1;
		    public float Size = 64;
		    public Vector2 Velocity = new Vector2(0, 0);
		    public float Velocity_Y = 0;
		    public float AlphaValue = 1;

		    public float temp = 0;            //used in the flashing routine
		    public float HitDamage = 0;       //damage to apply to baddie

		}// end Class_Particles
		#endregion
		#region Class - MapData

		private class MapData
		{
	
		    /// <summary>
		    /// Constructor
		    /// </summary>
		    public MapData()
		    {
		    }
		}
		#endregion
		#region SKinned Class_Baddies
		/// <summary>
		/// Class_Baddies
		/// Skinned baddies
		/// </summary>
		public class Class_Baddies
		{
			public SkinnedModel.AnimationPlayer Anim_Player;

		    public bool IsAlive = false;
		    public int Image = 0;


		    public Vector2 Coords = new Vector2(0, 0);             // location

		    /// <summary>
		    /// The sign gives the facing direction: 1 looks right and -1 looks left.
		    /// </summary>
		    public int Face_Direction = -1; // 1 or -1 (positive - looking Right - Negitive - Looking Left)
		    public float Frame_Walk_Anim = 0;
		
		    public float Health = 100;

		
		    /// <summary>
		    /// While this countdown runs, Override_Direction holds the movement multiplier.
		    /// </summary>
		    public float Override_Countdown = 0;  // Countdown
		    public Vector2 Override_Direction = new Vector2(0, 0);   // Dir multiple
		    public float RotationAngleDegrees = 0;
		    public float Anim_Current = 0;
		    public float Anim_Start = 0;
		    public float Anim_End = 0;
		    public bool Anim_Looping = true;
		    public int AI_Mode = 0;

				
		    /// <summary>
		    /// Constructor
		    /// </summary>
		    public Class_Baddies()
		    {
		        // A new baddie is alive straight away, although the field initialiser says false.
		        IsAlive = true;
		        Anim_Current = 0;
		        Anim_Start = 0;
		        Anim_End = 0;  
		        Anim_Looping = true;
		
		

		    }
		}
		#endregion
		#region Structure Save Game Data
		/// <summary>
		/// Save Game - and Load
		/// A struct used to save important gameplay variables when saving a game
		/// </summary>
		public struct SaveGameData
		{
		    /// <summary>
		    /// Only the fields below are stored, so any state not listed here is lost on save and
		    /// load.
		    /// </summary>
		    public string PlayerName;

		    public Vector2 AvatarPosition;

		    public int Level;
		    public int Score;
		    public int Player_Score;
		    public float Player_Health;
		    public float Player_Shield;
		    public int Player_Lives;
		    public float Player_Fuel;
		    public float Player_X;
		    public float Player_Y;
		    public float Player_Respawn_X;
		    public float Player_Respawn_Y;
		    public int Player_Direction_X;
		}
		#endregion
	}// end Game1

} // end Blaster
