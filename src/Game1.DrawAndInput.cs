using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        private const float C_MOUSE_TURN_SPEED = 0.004f;
        private const float C_PAD_TURN_SPEED = 0.05f;
        private const float C_KEY_TURN_SPEED = 0.04f;
        // How far ahead of the player a wall stops a step, in map pixels.
        private const float C_PLAYER_RADIUS = 10f;

        protected override void Draw(GameTime gameTime)
        {
            switch (Game_State)
            {
                case GAME_STATE_SPLASH_SCREEN: Draw_GAME_STATE_SPLASH_SCREEN(); break;

                // The menu screens that leave the frame as it is are drawn over the level in 3D,
                // which Draw_3D stops short of the baddies and the weapon in the menu state.
                case GAME_STATE_MENU_MAIN: Draw_3D(); Draw_GAME_STATE_MENU_MAIN(); break;
                case GAME_STATE_MENU_CONTROLS: Draw_GAME_STATE_MENU_CONTROLS(); break;
                case GAME_STATE_MENU_CREDITS: GraphicsDevice.Clear(Color.Black); Draw_GAME_STATE_MENU_CREDITS(); break;
                case GAME_STATE_MENU_USERSETUP: Draw_GAME_STATE_MENU_USERSETUP(); break;

                case GAME_STATE_GAME_INIT_AFTER_MAINMENU: GraphicsDevice.Clear(Color.Black); Draw_GAME_STATE_INIT_AFTER_MAINMENU(); break;

                case GAME_STATE_GAME_INIT: Draw_GAME_STATE_GAME_INIT(); break;
                case GAME_STATE_GAME_INTRO: Draw_GAME_STATE_GAME_INTRO(); break;
                case GAME_STATE_GAME_RUNNING: Draw_3D(); HUD_Damage_Draw(); Draw_HUD(); break;
                case GAME_STATE_GAME_PAUSED: Draw_3D(); Draw_GAME_STATE_GAME_PAUSED(); break;

                case GAME_STATE_PAUSED_CONTROLS: Draw_GAME_STATE_MENU_CONTROLS(); break;

                case GAME_STATE_GAME_PLAYER_DIED: Draw_3D(); Draw_GAME_STATE_GAME_PLAYER_DIED(); break;
                case GAME_STATE_GAME_OVER: Draw_3D(); Draw_GAME_STATE_GAME_OVER(); break;
                case GAME_STATE_GAME_ENDOFLEVEL: Draw_GAME_STATE_GAME_ENDOFLEVEL(); break;
                case GAME_STATE_GAME_ENDOFLEVEL_BONUS: Draw_GAME_STATE_GAME_ENDOFLEVEL_BONUS(); break;
                case GAME_STATE_GAME_OUTRO: GraphicsDevice.Clear(Color.Black); Draw_GAME_STATE_GAME_OUTRO(); break;
                case GAME_STATE_GAME_COMPLETED: Draw_GAME_STATE_GAME_COMPLETED(); break;
            }

            // The editor states draw the level flat, as the editor paints it.
            if (Game_State >= GAME_STATE_EDITOR)
            {
                Draw_Background();
                Draw_Map_Layer_0and1(1f);
                Draw_Map_Layer_2(0);
                Draw_Baddies();
                Draw_Editor();
                Draw_HUD();
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Reads keyboard, pad and mouse once a frame. In the editor states it hands on to
        /// Update_Editor_Input, which reads the mouse that Update_Editor samples. In play it moves,
        /// turns and looks, fires, aims, reloads, changes weapon, pauses and opens the editor.
        /// </summary>
        private void Update_Inputs()
        {
            Keys_Previous = Keys_Current;
            Keys_Current = Keyboard.GetState();
            Gamepad_Previous = Gamepad_Current;
            Gamepad_Current = GamePad.GetState(Player_Controller_Index);

            // F1 goes from play into the editor and back.
            if (Check_Input_Clicked_Keyboard(Keys.F1))
            {
                Game_State = (Game_State >= GAME_STATE_EDITOR) ? GAME_STATE_GAME_RUNNING : GAME_STATE_EDITOR;
                return;
            }
            if (Game_State >= GAME_STATE_EDITOR)
            {
                Update_Editor_Input();
                return;
            }

            if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.Start, Keys.Escape))
            {
                G_Menu_SelectedOption = 1;
                Game_State = GAME_STATE_GAME_PAUSED;
                return;
            }

            // The mouse turns and looks by how far it went from the window centre, and is put back
            // there each frame while the window has the focus.
            Mouse_Previous = Mouse_Current;
            Mouse_Current = Mouse.GetState();
            Vector2 Look = Gamepad_Current.ThumbSticks.Right * C_PAD_TURN_SPEED;
            if (IsActive)
            {
                Look.X += (Mouse_Current.X - SCREEN_WIDTH_ACTUAL / 2) * C_MOUSE_TURN_SPEED;
                Look.Y -= (Mouse_Current.Y - SCREEN_HEIGHT_ACTUAL / 2) * C_MOUSE_TURN_SPEED;
                Mouse.SetPosition(SCREEN_WIDTH_ACTUAL / 2, SCREEN_HEIGHT_ACTUAL / 2);
            }
            if (Check_Input_Pressed_Keyboard(Keys.Left)) Look.X -= C_KEY_TURN_SPEED;
            if (Check_Input_Pressed_Keyboard(Keys.Right)) Look.X += C_KEY_TURN_SPEED;

            // The player is held still while the death animation runs.
            if (Player_Death_Anim != -1) return;

            Player_Facing_Angle += Look.X;
            // G_Invert_Y_Axis is 1 for the normal look and 0 for the inverted one.
            Player_UpDown_Angle += Look.Y * (G_Invert_Y_Axis * 2 - 1);
            Player_UpDown_Angle = MathHelper.Clamp(Player_UpDown_Angle, -1f, 1f);

            Vector2 Move = Gamepad_Current.ThumbSticks.Left;
            if (Check_Input_Pressed_Keyboard(Keys.Up) || Check_Input_Pressed_Keyboard(Keys.W)) Move.Y += 1;
            if (Check_Input_Pressed_Keyboard(Keys.Down) || Check_Input_Pressed_Keyboard(Keys.S)) Move.Y -= 1;
            if (Check_Input_Pressed_Keyboard(Keys.Q)) Move.X -= 1;
            if (Check_Input_Pressed_Keyboard(Keys.E)) Move.X += 1;
            if (Move.Length() > 1) Move.Normalize();

            // Running doubles the speed and drains the stamina; walking or standing fills it again.
            Player_Is_Running = 0;
            if (Move != Vector2.Zero && Player_Stamina > 0 && Check_Input_Pressed_Joypad_or_Keyboard(Buttons.LeftStick, Keys.LeftShift)) Player_Is_Running = 1;
            Player_Stamina = MathHelper.Clamp(Player_Stamina + (Player_Is_Running == 1 ? -0.005f : 0.0025f), 0f, 1f);

            // Forward is the camera's direction on the map; right is a quarter turn from it.
            Vector2 Forward = new Vector2((float)Math.Sin(Player_Facing_Angle), -(float)Math.Cos(Player_Facing_Angle));
            Vector2 Step = (Forward * Move.Y + new Vector2(-Forward.Y, Forward.X) * Move.X) * Player_Movement_Speed * (1 + Player_Is_Running);
            // Each axis is tried on its own, so the player slides along a wall.
            if (Check_Map_Collision_RadiusArea(new Vector2(Player_X + Step.X + Math.Sign(Step.X) * C_PLAYER_RADIUS, Player_Y), C_PLAYER_RADIUS) == 0) Player_X += Step.X;
            if (Check_Map_Collision_RadiusArea(new Vector2(Player_X, Player_Y + Step.Y + Math.Sign(Step.Y) * C_PLAYER_RADIUS), C_PLAYER_RADIUS) == 0) Player_Y += Step.Y;
            if (Step != Vector2.Zero) Player_Bobbing_Counter = (Player_Bobbing_Counter + Step.Length() * 5) % 360;

            if (Check_Input_Pressed_Joypad_or_Keyboard(Buttons.RightTrigger, Keys.LeftControl) || Mouse_Current.LeftButton == ButtonState.Pressed)
            {
                if (Player_Weapon_Primary == WEAPON_PRIMARY_RIFLE) Player_Weapon_Rifle_Shoot();
                if (Player_Weapon_Primary == WEAPON_PRIMARY_PISTOL) Player_Weapon_Pistol_Shoot();
                if (Player_Weapon_Primary == WEAPON_PRIMARY_SHOTGUN) Player_Weapon_Shotgun_Shoot();
            }
            // Update_Player takes 0.075 off each frame, so holding aim raises it to 1.
            if (Check_Input_Pressed_Joypad_or_Keyboard(Buttons.LeftTrigger, Keys.Z) || Mouse_Current.RightButton == ButtonState.Pressed)
            {
                Player_Weapon_Aiming = Math.Min(1f, Player_Weapon_Aiming + 0.15f);
            }

            // A reload, or a change to the next weapon that has rounds, runs through the reload
            // timer that Update_Player counts down.
            if (Player_Weapon_Reloading == 0 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.X, Keys.X))
            {
                Player_Weapon_Reloading = 1;
            }
            if (Player_Weapon_Reloading == 0 && Check_Input_Clicked_Joypad_or_Keyboard(Buttons.Y, Keys.Y))
            {
                int Next = Player_Weapon_Primary;
                do
                {
                    Next = Next % 3 + 1;
                } while ((Next == WEAPON_PRIMARY_RIFLE && Player_Weapon_Ammo_Rifle + Player_Weapon_Ammo_Rifle_Cartridge <= 0) ||
                         (Next == WEAPON_PRIMARY_SHOTGUN && Player_Weapon_Ammo_Shotgun + Player_Weapon_Ammo_Shotgun_Cartridge <= 0));
                if (Next != Player_Weapon_Primary)
                {
                    Player_Weapon_Primary_ChangeTo = Next;
                    Player_Weapon_Reloading = 1;
                }
            }
        }

        /// <summary>
        /// Turns an offset from the player into view space by the facing angle: X to the right,
        /// Z ahead, Y as it is.
        /// </summary>
        private Vector3 Calculate_Relative_View_Vector(Vector3 Offset, float Facing_Angle)
        {
            float Sin = (float)Math.Sin(Facing_Angle);
            float Cos = (float)Math.Cos(Facing_Angle);
            return new Vector3(Offset.X * Cos + Offset.Z * Sin, Offset.Y, Offset.X * Sin - Offset.Z * Cos);
        }

        /// <summary>
        /// Draws the played area of the level small, floor then walls, into the left part of the
        /// bonus screen.
        /// </summary>
        private void Draw_Mini_Map()
        {
            int Width = (int)(Map_Area_Maxs.X - Map_Area_Mins.X) + 1;
            int Height = (int)(Map_Area_Maxs.Y - Map_Area_Mins.Y) + 1;
            if (Width <= 0 || Height <= 0) return;
            int Size = Math.Max(1, Math.Min(560 / Width, 380 / Height));

            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    int Block_x = (int)Map_Area_Mins.X + x;
                    int Block_y = (int)Map_Area_Mins.Y + y;
                    int Floor = Get_A_Block(Block_x, Block_y, 0);
                    int Wall = Get_A_Block(Block_x, Block_y, 1);
                    if (Floor != 0) Draw_A_Block_Mini(Floor, 80 + x * Size, 200 + y * Size, Color.White, 0, Size);
                    if (Wall != 0) Draw_A_Block_Mini(Wall, 80 + x * Size, 200 + y * Size, Color.White, 1, Size);
                }
            }
        }
    }
}
