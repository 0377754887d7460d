/*
 * Plays the real game through the shared RunningGame, one frame at a time, with keys held or
 * pressed, and reads or pokes private fields to set up each case and check it. Every test begins
 * at the main menu because the constructor calls ToMenu. Play loads campaign level 1 and puts the
 * player on a given block, and Place moves the player and runs a frame so the new spot takes
 * effect. Tests in this collection never run at the same time, so the state one test leaves is
 * reset, not shared.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;
using static Blaster.Tests.GameAccess;

namespace Blaster.Tests
{
    /// <summary>
    /// The "game" collection gives this class and StartTests one RunningGame between them, since
    /// only one game can run in the process.
    /// </summary>
    [Collection("game")]
    public class PlayTests
    {
        readonly RunningGame run;
        readonly Game1 game;

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test,
        /// whatever state the last one left.
        /// </summary>
        public PlayTests(RunningGame run) { this.run = run; game = run.Game; run.ToMenu(); }

        bool SaveExists()
        {
            var device = Get<StorageDevice>(game, "G_Storage_Selected_Device");
            return (bool)Call(game, "Do_Check_If_A_LoadGame_Available", device);
        }

        /// <summary>Campaign level 1 in play, the player at the given block facing the angle.</summary>
        void Play(int blockX, int blockY, float facing)
        {
            run.PlayLevelOne();
            Assert.Equal(110, run.State);
            Set(game, "GameStarting_Countdown", 0);
            // Block coordinates become the block's centre in pixels: block 15 is 15 * 64 + 32 =
            // 992.
            Place(blockX * 64 + 32, blockY * 64 + 32, facing);
        }

        void Place(float x, float y, float facing)
        {
            Set(game, "Player_X", x);
            Set(game, "Player_Y", y);
            Set(game, "Player_Facing_Angle", facing);
            // One frame is run so the game acts on the new position, for instance taking a pickup
            // there.
            run.Frame();
        }

        int Block(int x, int y, int layer) { return (int)Call(game, "Get_A_Block", x, y, layer); }

        [Fact]
        public void Campaign_new_game_loads_level_one_saves_shows_the_intro_and_A_plays()
        {
            // Any earlier save is deleted so that Space on the first option takes the new-game
            // path, which must then write a save of its own.
            if (SaveExists()) Call(game, "DoDelete", Get<StorageDevice>(game, "G_Storage_Selected_Device"));
            run.Press(Keys.Space);
            Assert.Equal(100, run.State);
            Assert.True(SaveExists());
            // The expected value is level 1's own data at block (20,14), which shows the level was
            // loaded.
            Assert.Equal(172, Block(20, 14, 1));
            Assert.Equal(10, (int)Get<float>(game, "Player_Weapon_Ammo_Pistol"));
            run.Press(Keys.A);
            Assert.Equal(110, run.State);
        }

        [Fact]
        public void Campaign_continue_resumes_the_saved_level_and_X_starts_over()
        {
            // A save at level 3 makes Space open the continue choice (state 90) instead of
            // starting a new game; A resumes level 3, and X under the second option starts again
            // from level 1 with 6 lives.
            Set(game, "G_GameLevel", 3);
            Call(game, "Storage_Save_SaveGameData");
            run.Press(Keys.Space);
            Assert.Equal(90, run.State);
            run.Press(Keys.A);
            Assert.Equal(100, run.State);
            Assert.Equal(3, Get<int>(game, "G_GameLevel"));

            run.ToMenu();
            run.Press(Keys.Space);
            run.Press(Keys.Down);
            run.Press(Keys.X);
            Assert.Equal(100, run.State);
            Assert.Equal(1, Get<int>(game, "G_GameLevel"));
            Assert.Equal(6, Get<int>(game, "Player_Lives"));
        }

        [Fact]
        public void Walking_stops_at_a_wall_and_turning_keys_turn()
        {
            // Facing angle 0 walks toward smaller Y: from block 14, holding W for 150 frames must
            // stop inside block 11 within 20 pixels of its top edge, with X still at 992.
            Play(15, 14, 0f);
            run.Frames(150, Keys.W);
            float y = Get<float>(game, "Player_Y");
            Assert.InRange(y, 11 * 64, 11 * 64 + 20);
            Assert.Equal(15 * 64 + 32, Get<float>(game, "Player_X"));
            run.Frames(5, Keys.Right);
            Assert.True(Get<float>(game, "Player_Facing_Angle") > 0.1f);
        }

        [Fact]
        public void Each_weapon_fires_reloads_changes_and_aims()
        {
            Play(15, 14, 0f);
            // One frame with LeftControl fires one round (10 to 9); after 20 frames X reloads, and
            // 60 frames later the pistol is full again.
            run.Frame(Keys.LeftControl);
            Assert.Equal(9f, Get<float>(game, "Player_Weapon_Ammo_Pistol"));
            run.Frames(20);
            run.Press(Keys.X);
            run.Frames(60);
            Assert.Equal(10f, Get<float>(game, "Player_Weapon_Ammo_Pistol"));

            // Rifle rounds are given first so that the Y change lands on weapon 1 instead of
            // skipping it; one shot then takes 50 to 49.
            Set(game, "Player_Weapon_Ammo_Rifle", 50f);
            run.Press(Keys.Y);
            run.Frames(60);
            Assert.Equal(1, Get<int>(game, "Player_Weapon_Primary"));
            run.Frame(Keys.LeftControl);
            Assert.Equal(49f, Get<float>(game, "Player_Weapon_Ammo_Rifle"));

            // No shotgun rounds: the change skips it and goes back to the pistol.
            run.Frames(10);
            run.Press(Keys.Y);
            run.Frames(60);
            Assert.Equal(2, Get<int>(game, "Player_Weapon_Primary"));

            // With shotgun rounds the change from the pistol (2) reaches weapon 3, and one shot
            // takes 10 to 9.
            Set(game, "Player_Weapon_Ammo_Shotgun", 10f);
            run.Press(Keys.Y);
            run.Frames(60);
            Assert.Equal(3, Get<int>(game, "Player_Weapon_Primary"));
            run.Frame(Keys.LeftControl);
            Assert.Equal(9f, Get<float>(game, "Player_Weapon_Ammo_Shotgun"));

            // Holding Z for 5 frames must raise the aiming value above 0.2.
            run.Frames(5, Keys.Z);
            Assert.True(Get<float>(game, "Player_Weapon_Aiming") > 0.2f);
        }

        [Fact]
        public void Shot_aliens_die_and_are_counted_and_near_aliens_hurt()
        {
            Play(15, 15, 0f);
            // All baddies are cleared so the count covers only the one alien placed three blocks
            // straight ahead, at (15,12) from (15,15), along facing 0.
            Call(game, "Clear_ALL_Baddie_Data");
            Call(game, "Create_A_Baddie", 1, new Vector2(15 * 64 + 32, 12 * 64 + 32));
            Set(game, "Player_Weapon_Ammo_Rifle", 99f);
            Set(game, "Player_Weapon_Primary", 1);
            Set(game, "Player_Weapon_Primary_ChangeTo", 1);
            var alien = Get<Game1.Class_Baddies[]>(game, "Baddie_Data")[0];
            run.Frame();
            Assert.Equal(1, Get<int>(game, "G_Baddies_Count"));
            // Up to 600 frames of fire; the facing is reset to 0 every frame to keep the rifle on
            // the alien, and health to 100 so its attacks cannot end the test.
            for (int i = 0; i < 600 && alien.IsAlive; i++)
            {
                Set(game, "Player_Facing_Angle", 0f);
                Set(game, "Player_Health", 100f);
                run.Frame(Keys.LeftControl);
            }
            Assert.False(alien.IsAlive);
            run.Frame();
            // The alive count is expected to drop to 0 one frame after the alien dies.
            Assert.Equal(0, Get<int>(game, "G_Baddies_Count"));

            // An alien in sight comes at the player and hurts on contact.
            Call(game, "Create_A_Baddie", 2, new Vector2(15 * 64 + 32, 12 * 64 + 32));
            Set(game, "Player_Health", 100f);
            // A type 2 alien at the same spot gets up to 400 frames to reach the player and take
            // health.
            for (int i = 0; i < 400 && Get<float>(game, "Player_Health") == 100f; i++) run.Frame();
            Assert.True(Get<float>(game, "Player_Health") < 100f);
        }

        [Fact]
        public void Walking_onto_a_pickup_takes_it()
        {
            Play(15, 14, 0f);
            // With health at 50, stepping onto block (13,12) must raise it to 85 and clear that
            // cell's layer 3.
            Set(game, "Player_Health", 50f);
            Place(13 * 64 + 32, 12 * 64 + 32, 0f);
            Assert.Equal(85f, Get<float>(game, "Player_Health"));
            Assert.Equal(0, Block(13, 12, 3));
        }

        [Fact]
        public void A_takes_a_weapon_from_the_rack_once()
        {
            Play(11, 14, -MathHelper.PiOver2);
            // x = 11 * 64 + 10 is 714, near the left edge of block 11, and facing -π/2 points at
            // block 10, where the rack's Sw value is expected to drop to 0 once A takes the rifle
            // and its 99 rounds.
            Place(11 * 64 + 10, 14 * 64 + 32, -MathHelper.PiOver2);
            run.Press(Keys.A);
            Assert.Equal(1, Get<int>(game, "Player_Weapon_Primary"));
            Assert.Equal(99f, Get<float>(game, "Player_Weapon_Ammo_Rifle"));
            Assert.Equal(0, Call(game, "GetBlock_Sw", 10 * 64, 14 * 64));
        }

        [Fact]
        public void The_lock_panel_unlocks_the_door_which_then_opens_by_the_player()
        {
            // The door is block 20 next to the player; 40 frames beside it while locked must leave
            // its centre blocked.
            Play(19, 14, MathHelper.PiOver2);
            run.Frames(40);
            Assert.NotEqual(0, Call(game, "Check_Map_Collision", 20 * 64 + 32, 14 * 64 + 32));

            // The lock panel is reached from near the right edge of block 19 in row 11; A on it
            // must clear the door's Sw value, and the door then opens after 40 frames with the
            // player beside it.
            Place(19 * 64 + 54, 11 * 64 + 32, MathHelper.PiOver2);
            run.Press(Keys.A);
            Assert.Equal(0, Call(game, "GetBlock_Sw", 20 * 64, 14 * 64));

            Place(19 * 64 + 32, 14 * 64 + 32, MathHelper.PiOver2);
            run.Frames(40);
            Assert.Equal(0, Call(game, "Check_Map_Collision", 20 * 64 + 32, 14 * 64 + 32));
        }

        [Fact]
        public void The_airlock_opens_when_the_player_stands_by_it()
        {
            // The airlock at block 32 starts closed and must be open after 80 frames with the
            // player on block 31.
            Play(31, 14, MathHelper.PiOver2);
            Assert.NotEqual(0, Call(game, "Check_Map_Collision", 32 * 64 + 32, 14 * 64 + 32));
            run.Frames(80);
            Assert.Equal(0, Call(game, "Check_Map_Collision", 32 * 64 + 32, 14 * 64 + 32));
        }

        [Fact]
        public void Pause_resumes_switches_music_shows_controls_and_gives_up()
        {
            Play(15, 14, 0f);
            // Escape pauses (120) and A resumes (110); after that, Down and A select the music
            // option, and each further A flips GameMusicOnOff, first to 0 and then back to 1.
            run.Press(Keys.Escape);
            Assert.Equal(120, run.State);
            run.Press(Keys.A);
            Assert.Equal(110, run.State);

            run.Press(Keys.Escape);
            run.Press(Keys.Down);
            run.Press(Keys.A);
            object audio = Get<object>(game, "GameAudio");
            Assert.Equal(0, Get<int>(audio, "GameMusicOnOff"));
            run.Press(Keys.A);
            Assert.Equal(1, Get<int>(audio, "GameMusicOnOff"));
            run.Press(Keys.Down);
            run.Press(Keys.A);
            // The next option opens state 125 and A returns to the pause screen; X on the option
            // after that gives up to the main menu (20).
            Assert.Equal(125, run.State);
            run.Press(Keys.A);
            Assert.Equal(120, run.State);
            run.Press(Keys.Down);
            run.Press(Keys.X);
            Assert.Equal(20, run.State);
        }

        void Die()
        {
            // Health regains 0.05 a frame below 20, so only a hit below zero kills.
            Set(game, "Player_Health", -5f);
            // Up to 400 frames are allowed for the game to leave play, and it must reach 130.
            for (int i = 0; i < 400 && run.State == 110; i++) run.Frame();
            Assert.Equal(130, run.State);
        }

        [Fact]
        public void A_death_takes_a_life_and_the_last_one_ends_the_game()
        {
            Play(15, 14, 0f);
            // With 2 lives and the player moved off the start, the first death and A must resume
            // play with 1 life and X back at the level start, 992.
            Set(game, "Player_Lives", 2);
            Place(12 * 64, 12 * 64, 0f);
            Die();
            run.Press(Keys.A);
            Assert.Equal(110, run.State);
            Assert.Equal(1, Get<int>(game, "Player_Lives"));
            Assert.Equal(15 * 64 + 32, Get<float>(game, "Player_X"));

            // A death on the last life leads to 140, and B from there goes back to the menu.
            Die();
            run.Press(Keys.A);
            Assert.Equal(140, run.State);
            run.Press(Keys.B);
            Assert.Equal(20, run.State);
        }

        [Fact]
        public void Clearing_the_aliens_ends_the_level_and_the_last_level_completes_the_game()
        {
            Play(15, 14, 0f);
            // With no baddies left the level must end (160) within 500 frames; one frame later a
            // life is added, and A moves on to level 2 at its start state 100.
            Call(game, "Clear_ALL_Baddie_Data");
            Set(game, "G_Total_Pickups_DNA", 4);
            int lives = Get<int>(game, "Player_Lives");
            for (int i = 0; i < 500 && run.State == 110; i++) run.Frame();
            Assert.Equal(160, run.State);
            run.Frame();
            Assert.Equal(lives + 1, Get<int>(game, "Player_Lives"));
            run.Press(Keys.A);
            Assert.Equal(2, Get<int>(game, "G_GameLevel"));
            Assert.Equal(100, run.State);

            // Forcing state 160 on level 12 makes A lead to 170 instead of the next level, and B
            // returns to the menu.
            Set(game, "G_GameLevel", 12);
            Set(game, "Game_State", 160);
            run.Frame();
            run.Press(Keys.A);
            Assert.Equal(170, run.State);
            run.Press(Keys.B);
            Assert.Equal(20, run.State);
        }

        [Fact]
        public void Gestation_arms_the_player_spawns_aliens_and_ends_on_the_clock()
        {
            // The second menu option starts the gestation mode straight into play, on level 40
            // with 99 rifle rounds.
            run.Press(Keys.Down);
            run.Press(Keys.Space);
            Assert.Equal(110, run.State);
            Assert.Equal(40, Get<int>(game, "G_GameLevel"));
            Assert.Equal(99f, Get<float>(game, "Player_Weapon_Ammo_Rifle"));
            Set(game, "GameStarting_Countdown", 0);
            run.Frame();
            int clock = Get<int>(game, "G_GestationMode_Countdown");
            int aliens = 0;
            // Up to 1500 frames are allowed for the first alien to appear, and by then the mode's
            // countdown must have fallen.
            for (int i = 0; i < 1500 && aliens == 0; i++)
            {
                run.Frame();
                aliens = Get<int>(game, "G_Baddies_Count");
            }
            Assert.True(aliens > 0);
            Assert.True(Get<int>(game, "G_GestationMode_Countdown") < clock);
            // With the countdown set to 1, the next frame must end the mode in state 140.
            Set(game, "G_GestationMode_Countdown", 1);
            run.Frame();
            Assert.Equal(140, run.State);
        }
    }
}
