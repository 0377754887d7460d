using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;

using System.Xml.Serialization;

namespace Blaster
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

        void Update_Escape_Pod_1(int counter)
        {
            int New_Image = 20;
            Vector2 New_Coords = Baddie_Data[counter].Coords;

            Vector2 Old_Coords = New_Coords;
            int New_Direction = Baddie_Data[counter].Face_Direction;
            float Move_Speed = 2.0f;

            float New_Rotation_Angle = Baddie_Data[counter].RotationAngleDegrees;

            int AI_Mode = Baddie_Data[counter].AI_Mode;


            Vector2 Player_To_Pod = Baddie_Data[counter].Coords - new Vector2(Player_X, Player_Y);
            Vector2 Movement = new Vector2(0, 0);
            Vector2 Movement_Rotation = new Vector2(0, 0);

            if (AI_Mode == 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim = 0.0f;
                New_Rotation_Angle = 0;
                if (Player_To_Pod.Length() <= 64000.0f)
                {
                    AI_Mode = 1;
                }

            }

            if (AI_Mode >= 1 && AI_Mode < 5)
            {
                New_Rotation_Angle += (1 + AI_Mode * AI_Mode);

                int Human_REF_ID = Get_ID_ToClosest_Human_ANY(counter);
                if (Human_REF_ID != -1)
                {
                    float Human_Distance = (Baddie_Data[counter].Coords - Baddie_Data[Human_REF_ID].Coords).Length();
                    if (Human_Distance < 32)
                    {
                        Baddie_Data[Human_REF_ID].Image = 0;
                        AI_Mode = AI_Mode + 1;
                        Baddie_Data[counter].Frame_Walk_Anim = Baddie_Data[counter].Frame_Walk_Anim + 1;
                    }
                }

            }

            if (AI_Mode >= 5)
            {
                // Setup Direction and Check walls
                Player_To_Pod = Vector2.Normalize(Player_To_Pod);
                Movement.X = Player_To_Pod.X * (float)Math.Cos(MathHelper.ToRadians(New_Rotation_Angle));
                Movement.X = Movement.X + Player_To_Pod.Y * (float)Math.Sin(MathHelper.ToRadians(New_Rotation_Angle));
                Movement.Y = Player_To_Pod.Y * (float)Math.Cos(MathHelper.ToRadians(New_Rotation_Angle));
                Movement.Y = Movement.Y - Player_To_Pod.X * (float)Math.Sin(MathHelper.ToRadians(New_Rotation_Angle));

                Movement_Rotation.X = (float)Math.Sin(MathHelper.ToRadians(New_Rotation_Angle));
                Movement_Rotation.Y = -(float)Math.Cos(MathHelper.ToRadians(New_Rotation_Angle));
                Movement_Rotation = Movement_Rotation * Move_Speed;

                New_Coords.X = New_Coords.X + Movement_Rotation.X;
                if (Check_Map_Collision(New_Coords + Movement_Rotation * 0) != 0)
                {
                }
                New_Coords.Y = New_Coords.Y + Movement_Rotation.Y;
                if (Check_Map_Collision(New_Coords + Movement_Rotation * 0) != 0)
                {
                }



            }

            Baddie_Data[counter].Image = New_Image;
            Baddie_Data[counter].Coords = New_Coords;
            Baddie_Data[counter].Face_Direction = New_Direction;
            Baddie_Data[counter].RotationAngleDegrees = New_Rotation_Angle;
            Baddie_Data[counter].AI_Mode = AI_Mode;
        }

        int Check_Baddie_Collision(Vector2 Check_Position, float Check_RadiusOfContact, float Damage_If_Hit)
        {
            float Compare_Float = -1;

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                if (((Baddie_Data[counter].Image != 0 && Baddie_Data[counter].Image < 20) || Baddie_Data[counter].Image == 21) && Baddie_Data[counter].IsAlive)
                {

                    Compare_Float = (Baddie_Data[counter].Coords - Check_Position).Length();
                    if (Compare_Float <= Check_RadiusOfContact)
                    {
                        Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords);
                        Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                        return counter;
                    }
                }
                else
                {
                    if (Baddie_Data[counter].Image == 20)
                    {
                        Compare_Float = (Baddie_Data[counter].Coords - new Vector2(0, 256) - Check_Position).Length();
                        if (Compare_Float <= Check_RadiusOfContact)
                        {
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(-70, 236));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(70, 236));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(0, 176));
                            Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                            return counter;

                        }
                    }

                    if (Baddie_Data[counter].Image == 23)
                    {
                        Compare_Float = (Baddie_Data[counter].Coords - new Vector2(0, 200) - Check_Position).Length();
                        if (Compare_Float <= Check_RadiusOfContact)
                        {
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(0, 135));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(32, 120));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(-32, 120));
                            Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                            return counter;

                        }
                    }

                    if (Baddie_Data[counter].Image == 24)
                    {
                        Compare_Float = (Baddie_Data[counter].Coords - new Vector2(0, 0) - Check_Position).Length();
                        if (Compare_Float <= Check_RadiusOfContact)
                        {
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(0, 0));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(-16, 12));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(16, 12));
                            Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                            return counter;

                        }
                    }

                    if (Baddie_Data[counter].Image == 25)
                    {
                        Compare_Float = (Baddie_Data[counter].Coords - new Vector2(0, 128) - Check_Position).Length();
                        if (Compare_Float <= Check_RadiusOfContact)
                        {
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(0, 0));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(-16, 12));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(16, 12));
                            Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                            return counter;
                        }
                    }

                    if (Baddie_Data[counter].Image == 26)
                    {
                        Compare_Float = (Baddie_Data[counter].Coords - new Vector2(0, 128) - Check_Position).Length();
                        if (Compare_Float <= Check_RadiusOfContact)
                        {
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(0, 0));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(-16, 12));
                            Create_A_Particle_Baddie_Hit_Bullet(Baddie_Data[counter].Coords - new Vector2(16, 12));
                            Baddie_Data[counter].Health = Baddie_Data[counter].Health - Damage_If_Hit;
                            return counter;
                        }
                    }

                }
            }

            return -1;
        }

        int Check_Player_Collision(Vector2 Check_Position, float Check_RadiusOfContact, float Damage_If_Hit)
        {
            int Result = -1;
            float Compare_Float = -1;

            if (Player_Death_Anim != -1) return -1;

            if (GameStarting_Countdown > 0) return -1;


            Compare_Float = (new Vector2(Player_X, Player_Y) - Check_Position).Length();
            if (Compare_Float <= Check_RadiusOfContact)
            {
                Result = 1;


                if (G_Random.Next(1000) < 600)
                {
                }
                Player_Health = Player_Health - Damage_If_Hit;
                Rumble_Player_Hurt();

                HUD_Damage_Create();

                if (Player_Health <= 1.0f)
                {
                    Player_Health = 0;
                    Player_Death_Anim = 0;
                }

            }



            return Result;


        }

        void Draw_Baddies()
        {
            int Baddie_Image = 0;

            Vector2 Coords = new Vector2(0, 0);
            SpriteEffects FlipX = SpriteEffects.None;
            float RotationAngleDegrees = 0;
            Color Light_Color = Color.White;

            int Baddie_ScreenX = 0;
            int Baddie_ScreenY = 0;

            spriteBatch.Begin(SpriteSortMode.Deferred,
           BlendState.AlphaBlend ,
           null, null, null, null);

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                Baddie_Image = Baddie_Data[counter].Image;


                if (Baddie_Image != 0)
                {
                    Coords = Baddie_Data[counter].Coords;
                    RotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

                    FlipX = SpriteEffects.None;


                    Light_Color = Get_NRG_ColorValue((int)(Coords.X / C_MAP_BLOCK_SIZE), (int)(Coords.Y / C_MAP_BLOCK_SIZE));

                    // Setup Drawing
                    Baddie_ScreenX = (int)(Coords.X) - G_Map_Draw_Start_X;
                    Baddie_ScreenY = (int)(Coords.Y) - G_Map_Draw_Start_Y;

                    Draw_A_Baddie_Setup(Baddie_Image, Baddie_ScreenX, Baddie_ScreenY, Light_Color, FlipX, Baddie_Data[counter].Frame_Walk_Anim, MathHelper.ToRadians(RotationAngleDegrees));

                }
            }

            spriteBatch.End();
        }

        void Baddie_Classdata_To_RAW()
        {
            long Raw_Data = 0;
            uint DATA1, DATA2;

            for (int counter = 0; counter <= 199; counter++)
            {
                Raw_Data = 0;

                Raw_Data = Baddie_Data[counter].Image;
                if (Baddie_Data[counter].IsAlive == false) Raw_Data = 0;

                DATA1 = (uint)(Raw_Data);
                DATA1 = DATA1 + ((uint)(Baddie_Data[counter].Face_Direction + 1) << 8);
                DATA2 = (uint)(((int)Baddie_Data[counter].Coords.X) + ((int)Baddie_Data[counter].Coords.Y << 16));
                Raw_Data = DATA2;
                Raw_Data <<= 32;
                Raw_Data = Raw_Data + DATA1;

                Baddie_Raw_Data[counter] = Raw_Data;

            }
        }

        int Get_Baddie_Starting_Health(int Image)
        {
            int health = 200;

            if (Image == 1) health = 350;
            if (Image == 2) health = 1100;
            if (Image == 3) health = 300;
            if (Image == 4) health = 250;
            if (Image == 5) health = 200;
            if (Image == 6) health = 450;
            if (Image == 7) health = 600;
            if (Image == 8) health = 350;

            if (G_Game_Mode != GAME_MODE_GESTATION) health = health + health * 2;
            return health;
        }

        void Baddie_RAW_To_Classdata()
        {
            long Raw_Data = 0;
            uint DATA1, DATA2;
            int Image = 0;
            int Health = 0;

            Vector2 Coords = new Vector2(0, 0);

            for (int counter = 0; counter <= 199; counter++)
            {
                Raw_Data = Baddie_Raw_Data[counter];
                Baddie_Data[counter] = new Class_Baddies();
                Image = (int)(Raw_Data & 0xFF);

                if (Image != 0)
                {
                    Health = 200;
                    Health = Get_Baddie_Starting_Health(Image);

                    DATA1 = (uint)(Raw_Data);
                    DATA2 = (uint)(Raw_Data >> 32);
                    // BACK to INT32s
                    Coords.X = DATA2 & 0xffff;
                    Coords.Y = DATA2 >> 16;

                    Create_A_Baddie(counter, Image, Coords, Health);
                    Baddie_Data[counter].Face_Direction = (int)((DATA1 >> 8) & 0xF) - 1;
                    Baddie_Data[counter].IsAlive = true;
                }
                else
                {
                    Baddie_Data[counter].IsAlive = false;
                    Baddie_Data[counter].Image = 0;
                }
            }
        }

        public Boolean Load_BaddieData(String LevelName)
        {
            string Filename = Path.Combine("Content", "LevelData", LevelName + ".bad");
            try
            {
                FileStream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    long DATA;
                    for (int counter = 0; counter < 199; counter++)
                    {
                        DATA = reader.ReadInt64();
                        Baddie_Raw_Data[counter] = DATA;
                    }
                    reader.Close();
                }
                stream.Close();
            }
            catch (Exception ex)
            {
                string Error_Message = ex.Message;
                return false;
            }


            Baddie_RAW_To_Classdata();
            return true;
        }


        public Boolean Save_BaddieData(String LevelName)
        {
            string Filename = Path.Combine("Content", "LevelData", LevelName + ".bad");
            try
            {
                Baddie_Classdata_To_RAW();
                // Create a filestream for the file.
                FileStream stream = new FileStream(Filename, FileMode.Create);
                // Create a BinaryWriter object.
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    long DATA;
                    for (int counter = 0; counter < 199; counter++)
                    {
                        DATA = Baddie_Raw_Data[counter];
                        writer.Write(DATA);
                    }
                    // Close the file.
                    writer.Close();
                }
                stream.Close();
            }
            catch (Exception ex)
            {
                string Error_Message = ex.Message;
                return false;
            }
            return true;
        }

        void Draw_A_Baddie(int Image, int Screen_X, int Screen_Y, Color Baddie_Color, float RotationAngleDegrees)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred,
            BlendState.AlphaBlend,
            null, null, null, null);

            Draw_A_Baddie_Setup(Image, Screen_X, Screen_Y, Baddie_Color, SpriteEffects.None, 0.0f, RotationAngleDegrees);
            spriteBatch.End();
        }

        void Draw_A_Baddie_Setup(int Image, int Screen_X, int Screen_Y, Color Baddie_Color, SpriteEffects Flag_FlipX, float Frame_Walk_Anim)
        {
            Draw_A_Baddie_Setup(Image, Screen_X, Screen_Y, Baddie_Color, Flag_FlipX, Frame_Walk_Anim, 0.0f);
        }

        void Draw_A_Baddie_Setup(int Image, int Screen_X, int Screen_Y, Color Baddie_Color, SpriteEffects Flag_FlipX, float Frame_Walk_Anim, float RotationAngleDegrees)
        {
            int Sprite_Map = 80;
            int ImageX = Image % 16;
            int ImageY = Image / 16;

            ImageX = 0;
            ImageY = 0;

            int Sprite_Size = 1;

            int SourceRect_Width = 96;
            int SourceRect_Height = 96;
            int SourceRect_X = ((int)Frame_Walk_Anim % 10) * SourceRect_Width;
            int SourceRect_Y = ((int)Frame_Walk_Anim / 10) * SourceRect_Height;


            if (Image == 1)
            {
                RotationAngleDegrees = RotationAngleDegrees + MathHelper.ToRadians(90.0f);
                Sprite_Map = 80;
                SourceRect_Width = 128;
                SourceRect_Height = 128;
                SourceRect_X = ((int)Frame_Walk_Anim % 8) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 8) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 2;
            }

            if (Image == 2)
            {
                RotationAngleDegrees = RotationAngleDegrees + MathHelper.ToRadians(90.0f);
                Sprite_Map = 81;
                SourceRect_Width = 256;
                SourceRect_Height = 128;
                SourceRect_X = ((int)Frame_Walk_Anim % 4) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 4) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 4;
            }

            if (Image == 3)
            {
                RotationAngleDegrees = RotationAngleDegrees + MathHelper.ToRadians(-90);
                Sprite_Map = 80;
                SourceRect_Width = 256;
                SourceRect_Height = 128;
                Frame_Walk_Anim = Frame_Walk_Anim + 8;
                SourceRect_X = ((int)Frame_Walk_Anim % 4) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 4) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 2;
            }


            if (Image == 4)
            {
                Sprite_Map = 82;
                SourceRect_Width = 128;
                SourceRect_Height = 128;
                SourceRect_X = ((int)Frame_Walk_Anim % 8) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 8) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 1;
            }

            if (Image == 5)
            {
                Sprite_Map = 82;
                SourceRect_Width = 128;
                SourceRect_Height = 128;
                Frame_Walk_Anim = Frame_Walk_Anim + MAX_PLAYER_ANIM_WALK_FRAME;
                SourceRect_X = ((int)Frame_Walk_Anim % 8) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 8) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 1;
            }

            if (Image == 6)
            {
                Sprite_Map = 82;
                SourceRect_Width = 128;
                SourceRect_Height = 128;
                Frame_Walk_Anim = Frame_Walk_Anim + 32;
                SourceRect_X = ((int)Frame_Walk_Anim % 8) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 8) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 1;
            }

            if (Image == 10)
            {
                RotationAngleDegrees = RotationAngleDegrees + 0;
                Sprite_Map = 5;
                SourceRect_Width = 64;
                SourceRect_Height = 64;
                SourceRect_X = ((int)Frame_Walk_Anim % 16) * SourceRect_Width;
                SourceRect_Y = ((int)Frame_Walk_Anim / 16) * SourceRect_Height;

                Flag_FlipX = 0;
                Sprite_Size = 1;
                Baddie_Color.R = (byte)(Baddie_Color.R / 2);
                Baddie_Color.G = (byte)(Baddie_Color.G / 2);
            }

            if (Image == 11)
            {
                Sprite_Map = 5;
                SourceRect_Width = 64;
                SourceRect_Height = 64;
                SourceRect_X = ((int)Frame_Walk_Anim % 16) * SourceRect_Width;
                SourceRect_Y = 960 + ((int)Frame_Walk_Anim / 16) * SourceRect_Height;

                if (Frame_Walk_Anim >= 16.0f)
                {
                    RotationAngleDegrees = MathHelper.ToRadians(180.0f);
                    SourceRect_Height = 128;
                    SourceRect_Y = 128 + (((int)Frame_Walk_Anim - 16) / 16) * SourceRect_Height;
                }

                Flag_FlipX = 0;
                Sprite_Size = 1;
            }

            if (Image == 20)
            {
                Sprite_Map = 5;
                SourceRect_Width = 128;
                SourceRect_Height = 128;
                SourceRect_X = 0;
                if (Frame_Walk_Anim != 0) SourceRect_X = 128;
                SourceRect_Y = 384;
                Flag_FlipX = 0;
                Sprite_Size = 1;
            }


            this.spriteBatch.Draw(Textures[15], new Rectangle(Screen_X, Screen_Y, SourceRect_Width / Sprite_Size, SourceRect_Height / Sprite_Size)
            , new Rectangle(704, 0, 64, 64), Baddie_Color, RotationAngleDegrees, new Vector2(32, 32), Flag_FlipX, 0);

            // Draw Baddie
            this.spriteBatch.Draw(Textures[Sprite_Map], new Rectangle(Screen_X, Screen_Y, SourceRect_Width / Sprite_Size, SourceRect_Height / Sprite_Size)
                , new Rectangle(SourceRect_X, SourceRect_Y, SourceRect_Width, SourceRect_Height), Baddie_Color, RotationAngleDegrees, new Vector2(SourceRect_Width / 2, SourceRect_Height / 2), Flag_FlipX, 0);

        }

        void Initialize_Storage()
        {
            Components.Add(new GamerServicesComponent(this));

#if WINDOWS
            Player_SaveGameData = new SaveGameData();
#endif
        }

        void Update_Storage()
        {

            SignedInGamer Player_Gamer;
            if (G_XBOX_MODE)
            {
                Player_Gamer = Gamer.SignedInGamers[Player_Controller_Index];
                if (Player_Gamer != null)
                {
                    G_Storage_XBL_UserID_Flag_Guest = false;
                    G_Storage_XBL_UserID = Player_Gamer.Gamertag;

                    if (G_GAMETESTINGMODE == false && Game_State == GAME_STATE_GAME_RUNNING) if (GamePad.GetState(Player_Controller_Index).IsConnected == false) Game_State = GAME_STATE_GAME_PAUSED;
                }
                else
                {
                    Game_State = GAME_STATE_SPLASH_SCREEN;
                    G_Storage_XBL_UserID = "Guest";
                    if (Guide.IsVisible == false) Guide.ShowSignIn(1, false);
                }
            }



            if (G_GAMETESTINGMODE)
            {
                if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.LeftShoulder, Keys.PageUp))
                {
                    Storage_Load_SaveGameData();
                }

                if (Check_Input_Clicked_Joypad_or_Keyboard(Buttons.RightShoulder, Keys.PageDown))
                {
                    Storage_Save_SaveGameData();
                }
            }
            else
            {
                if (Guide.IsVisible == true && Game_State == GAME_STATE_GAME_RUNNING)
                {
                    Game_State = GAME_STATE_GAME_PAUSED;
                }
            }

            if (G_StorageMode == -1)
            {
                if (Guide.IsVisible == false)
                {
                    if (G_Storage_Selected_Device == null)
                    {
                        G_StorageMode = 0;
                        Select_StorageContainer();
                    }
                    else
                    {
                        if (G_Storage_Selected_Device != null && G_Storage_Selected_Device.IsConnected == false)
                        {
                            G_StorageMode = 0;
                            Select_StorageContainer();
                        }
                    }

                }
            }

        }

        void Draw_StorageData()
        {

            if (G_GAMETESTINGMODE == true)
            {
            }


        }

        void Storage_Load_SaveGameData()
        {
            G_StorageMode = 1;
            DoLoadGame(G_Storage_Selected_Device);
            
        }

        void Storage_Save_SaveGameData()
        {
            G_StorageMode = 2;
            DoSaveGame(G_Storage_Selected_Device);
        }


        void Select_StorageContainer()
        {
            if (Guide.IsVisible == false)
            {
                G_Storage_Selected_Device = null;
                stateobj = "Select Storage Device";
                StorageDevice.BeginShowSelector(Player_Controller_Index, new AsyncCallback(GetStorageDevice), stateobj);
            }
        }

        void GetStorageDevice(IAsyncResult result)
        {
            G_Storage_Selected_Device = StorageDevice.EndShowSelector(result);
            G_StorageMode = -1;
        }




        public void DoSaveGame(StorageDevice device)
        {
            G_StorageMode = -1;
            if (device == null)
                return;
            G_Storage_Text = "SAVING";
            SaveGameData data = new SaveGameData();
            data.PlayerName = G_Storage_XBL_UserID ?? "";
            data.Level = G_GameLevel;
            data.Player_Direction_X = Player_Direction_X;
            data.Player_Fuel = Player_Fuel;
            data.Player_Health = Player_Health;
            data.Player_Lives = Player_Lives;
            data.Player_Respawn_X = Player_Respawn_X;
            data.Player_Respawn_Y = Player_Respawn_Y;
            data.Player_Score = Player_Score;
            data.Player_Shield = Player_Shield;
            data.Player_X = Player_X;
            data.Player_Y = Player_Y;



            IAsyncResult result = device.BeginOpenContainer("Blaster", null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "Blaster_savegame_" + G_Storage_XBL_UserID + ".sav";

            if (container.FileExists(filename))
                container.DeleteFile(filename);
            Stream stream = container.CreateFile(filename);

            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            serializer.Serialize(stream, data);

            stream.Close();
            container.Dispose();
            G_StorageMode = -1;
        }

        public void DoLoadGame(StorageDevice device)
        {
            G_StorageMode = -1;

            if (device == null) return;

            G_Storage_Text = "LOADING";

            IAsyncResult result = device.BeginOpenContainer("Blaster", null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "Blaster_savegame_" + G_Storage_XBL_UserID + ".sav";

            if (container.FileExists(filename) == false)
            {
                container.Dispose();
                return;
            }

            Stream stream = container.OpenFile(filename, FileMode.Open);
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            SaveGameData data = (SaveGameData)serializer.Deserialize(stream);

            stream.Close();
            container.Dispose();

            Player_SaveGameData.PlayerName = data.PlayerName;
            G_GameLevel = data.Level;
            Player_Direction_X = data.Player_Direction_X;
            Player_Fuel = data.Player_Fuel;
            Player_Health = data.Player_Health;
            Player_Lives = data.Player_Lives;
            Player_Respawn_X = data.Player_Respawn_X;
            Player_Respawn_Y = data.Player_Respawn_Y;
            Player_Score = data.Player_Score;
            Player_Shield = data.Player_Shield;
            Player_X = data.Player_X;
            Player_Y = data.Player_Y;
                        
            G_StorageMode = -1;
        }

        public bool Do_Check_If_A_LoadGame_Available(StorageDevice device)
        {
            G_StorageMode = -1;
            G_Storage_Text = "LOOKING FOR SAVED GAMES";


            if (G_Storage_Selected_Device == null || false == G_Storage_Selected_Device.IsConnected)
                return false;

            IAsyncResult result = device.BeginOpenContainer("Blaster", null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "Blaster_savegame_" + G_Storage_XBL_UserID + ".sav";

            if (container.FileExists(filename) == false)
            {
                container.Dispose();
                G_Storage_Text = "NO SAVEGAME";
                return false;
            }
            else
            {
                container.Dispose();
                G_Storage_Text = "FOUND SAVEGAME";
                return true;
            }
        }



        public void DoDelete(StorageDevice device)
        {
            IAsyncResult result = device.BeginOpenContainer("Blaster", null, null);
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            string filename = "Blaster_savegame_" + G_Storage_XBL_UserID + ".sav";

            if (container.FileExists(filename))
            {
                container.DeleteFile(filename);
            }

            container.Dispose();
        }




    }
}
