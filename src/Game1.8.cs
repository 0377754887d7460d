namespace Blaster {
public partial class Game1 : Microsoft.Xna.Framework.Game {

    private void Draw_SkinnedModel(int Baddie_REF, Microsoft.Xna.Framework.GameTime gameTime, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Matrix world) {
        var skinTransforms = Baddie_Data[Baddie_REF].Anim_Player.GetSkinTransforms();
        // The model index is 60 plus the baddie's Image, and its texture sits 100 further on. So
        // Image 3 uses model 63 and texture 163.
        var TextureREF = 60 + Baddie_Data[Baddie_REF].Image;

        // Render the skinned mesh.
        foreach(var mesh in G_Models[TextureREF].Meshes) {
            foreach(Microsoft.Xna.Framework.Graphics.SkinnedEffect effect in mesh.Effects) {
                effect.SetBoneTransforms(skinTransforms);
                effect.Texture = Textures[100 + TextureREF];
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                // Fog ends at 80% of the scene value, so skinned baddies fade out sooner than
                // walls and floors at the same distance.
                effect.FogEnd = G_Fog_End * 0.8f;
                effect.FogEnabled = G_Fog_OnOff;
                effect.World = world;
                effect.View = view;
                effect.Projection = projection;
                effect.EnableDefaultLighting();
                effect.SpecularColor = new Microsoft.Xna.Framework.Vector3(0.25f);
                // The specular power reuses this constant's value.
                effect.SpecularPower = MAX_PLAYER_ANIM_WALK_FRAME;
            }
            mesh.Draw();
        }
    }

    private void Draw_3D_Baddies() {
        var projection = G_Projection;
        var view = G_View;
        var world = Microsoft.Xna.Framework.Matrix.Identity;
        var MY_Position = new Microsoft.Xna.Framework.Vector2(0, 0);
        var ModelPosition = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
        var Diff_To_Player = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
        var RelativeMatrix = new Microsoft.Xna.Framework.Vector3(0, 0, 0);
        var C_Scale = (float)(0.0);
        var TheImage = 0;
        var C_Additional_Angle = (float)0;
        // Exactly 200 slots are scanned. A slot whose Image is 0 or below is treated as empty and
        // skipped.
        for(var i = (int)(0); i < 200; i++) {
            TheImage = Baddie_Data[i].Image;
            if(TheImage > 0) {
                MY_Position = Baddie_Data[i].Coords;
                Diff_To_Player = new Microsoft.Xna.Framework.Vector3(MY_Position.X, 0, MY_Position.Y) - new Microsoft.Xna.Framework.Vector3(Player_X, 0, Player_Y);
                // Only baddies within 450 world units of the player, measured on the ground plane,
                // are considered. Nothing farther away is drawn.
                if(Diff_To_Player.Length() < 450) {
                    ModelPosition.X = MY_Position.X;
                    ModelPosition.Y = 0;
                    ModelPosition.Z = MY_Position.Y;
                    Diff_To_Player *= 10;
                    Diff_To_Player /= (float)(64.0);
                    Diff_To_Player.Y = -2;
                    C_Additional_Angle = (float)0;
                    C_Scale = (float)1;
                    if(TheImage == 1) C_Scale = (float)(0.4);
                    if(TheImage == 2) {
                        C_Scale = (float)(0.4);
                        Diff_To_Player += new Microsoft.Xna.Framework.Vector3(0, (float)(4.4), 0);
                        C_Additional_Angle = (float)(90.0);
                    }
                    if(TheImage == 3) C_Scale = (float)(1);
                    if(TheImage == 4) {
                        Diff_To_Player.Y = -3;
                        C_Scale = (float)(1);
                    }
                    if(TheImage == 5) {
                        Diff_To_Player.Y = -5;
                        C_Scale = (float)(1);
                    }
                    if(TheImage == 6) {
                        Diff_To_Player.Y = -2.5f;
                        C_Scale = (float)(1);
                    }
                    if(TheImage == 7) {
                        Diff_To_Player.Y = -(float)(0);
                        C_Scale = (float)(1);
                    }
                    if(TheImage == 8) {
                        Diff_To_Player.Y = (float)(0.75);
                        C_Scale = (float)(1);
                    }

                    // The offset is turned into view space using the player's facing angle. Only
                    // the X and Z of the result are used for the visibility test below.
                    RelativeMatrix = Calculate_Relative_View_Vector(Diff_To_Player, Player_Facing_Angle);
                    // This is a rough frustum test. The baddie is kept only when Z+10 is positive,
                    // which also keeps the divide on the next line away from zero or a negative
                    // denominator.
                    if(RelativeMatrix.Z > -10) {
                        var baddie_relative_X = (float)(RelativeMatrix.X / (RelativeMatrix.Z + 10));
                        if(baddie_relative_X < 0) baddie_relative_X = (float)(baddie_relative_X * -1);
                        // Because of the absolute value on the line above, this checks both sides
                        // at once. For example, X=11 at Z=0 gives 11/10 = 1.1, which is still
                        // drawn, and X=12 gives 1.2, which is skipped.
                        if(baddie_relative_X <= (float)(1.1)) {
                            // The model faces opposite to the stored heading, hence 360 minus the
                            // heading plus 180. Image type 2 adds another 90 degrees on top.
                            var extra_rot = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(360.0) - Baddie_Data[i].RotationAngleDegrees + 180 + C_Additional_Angle));
                            // The order rotate, then scale, then translate matters. With XNA
                            // row-vector matrices this spins and sizes the model about its own
                            // origin before moving it to the offset.
                            extra_rot = extra_rot * Microsoft.Xna.Framework.Matrix.CreateScale(C_Scale);
                            extra_rot = extra_rot * Microsoft.Xna.Framework.Matrix.CreateTranslation(Diff_To_Player);

                            Draw_SkinnedModel(i, G_gameTime, view, projection, extra_rot);

                        }
                    }
                }
            }
        }
    }

    private void Draw_Model(int Model_REF, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, float XorZ_Angle_Rot, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int TextureToUse, int RotationDirection) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        // Ways 1, 2 and 3 turn the model 270, 180 and 90 degrees. Any other value leaves it
        // unturned.
        if(RotationDirection != 0) {
            if(RotationDirection == 1) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(270)));
            if(RotationDirection == 2) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(180)));
            if(RotationDirection == 3) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(90)));
        }

        // Ways 0 and 2 run along X, so the tilt is about Z; ways 1 and 3 are turned 90 degrees, so
        // the tilt is about X. The tilt is applied after the Y turn.
        if(RotationDirection == 0 || RotationDirection == 2) transform *= Microsoft.Xna.Framework.Matrix.CreateRotationZ(Microsoft.Xna.Framework.MathHelper.ToRadians((float)XorZ_Angle_Rot));
        if(RotationDirection == 1 || RotationDirection == 3) transform *= Microsoft.Xna.Framework.Matrix.CreateRotationX(Microsoft.Xna.Framework.MathHelper.ToRadians((float)XorZ_Angle_Rot));
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, (float)(1));
    }

    private void Draw_Model(int Model_REF, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int TextureToUse, int RotationDirection) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        if(RotationDirection != 0) {
            if(RotationDirection == 1) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(270)));
            if(RotationDirection == 2) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(180)));
            if(RotationDirection == 3) transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(90)));
        }
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, (float)(1));
    }

    private void Draw_Model(int Model_REF, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int TextureToUse, bool IsSpinning) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        if(IsSpinning) {
            // Spins half a degree per frame, so one full turn takes 720 frames.
            transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter / (float)(2))));
        }
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, (float)(1));
    }

    private void Draw_Model(int Model_REF, Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Matrix world, int TextureToUse, float Alpha) {
        // Each mesh index is used as a bone index here, so the model needs at least as many bones
        // as meshes. The bone rotation uses integer division, so it only changes once every 10
        // frames.
        for(var i = 0; i < G_Models[Model_REF].Meshes.Count; i++) {
            G_Models[Model_REF].Bones[i].Transform = Microsoft.Xna.Framework.Matrix.CreateRotationY(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter / 10)));
        }
        /* * * * * ALLOCATE BONE ARRAY * * * * */
        G_boneTransforms = new Microsoft.Xna.Framework.Matrix[G_Models[Model_REF].Bones.Count];

        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Models[Model_REF].CopyAbsoluteBoneTransformsTo(G_boneTransforms);

        /* * * * * * * * * PROGRESSIVE DARKNESS FOR MODEL W/TORCH * * * * * * * * */
        var TMP_Camera_Dir = G_Camera_Direction;
        var TMP_Bobbing_Angle = (float)(System.Math.Sin(Microsoft.Xna.Framework.MathHelper.ToRadians(Player_Bobbing_Counter)));
        var TMP_Dir_Factor = (float)(0.0);
        // For these model indices, plus the last level index, the torch direction sways with the
        // walk bob by 0.1 of the sine. All other models keep a steady light.
        if(Model_REF == 1 || Model_REF == 2 || Model_REF == 7 || Model_REF == 8 || Model_REF == 11 || Model_REF == G_MAX_GAMELEVEL) TMP_Dir_Factor = 0.1f;
        // The light points along the player's facing on the ground plane, with X as sin and Z as
        // -cos, so surfaces facing the camera are the ones lit.
        TMP_Camera_Dir.X = (float)System.Math.Sin((double)(Player_Facing_Angle + TMP_Bobbing_Angle * TMP_Dir_Factor));
        TMP_Camera_Dir.Y = (float)(0);
        TMP_Camera_Dir.Z = (float)(-System.Math.Cos((double)(Player_Facing_Angle + TMP_Bobbing_Angle * TMP_Dir_Factor)));

        foreach(var mesh in G_Models[Model_REF].Meshes) {
            foreach(Microsoft.Xna.Framework.Graphics.BasicEffect effect in mesh.Effects) {
                // Transparency
                effect.Alpha = Alpha;
                effect.View = view;
                effect.Projection = projection;
                effect.World = world;
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                effect.FogEnd = G_Fog_End;
                effect.FogEnabled = G_Fog_OnOff;
                effect.TextureEnabled = true;
                effect.Texture = Textures[TextureToUse];
                effect.LightingEnabled = true;
                effect.DirectionalLight0.DiffuseColor = G_Light_Torch_Color;
                effect.DirectionalLight0.Enabled = true;
                effect.AmbientLightColor = G_Light_Ambient_Color;
                effect.DirectionalLight0.Direction = Microsoft.Xna.Framework.Vector3.Normalize(TMP_Camera_Dir);
            }
            mesh.Draw();
        }
    }

    private void Draw_Box(Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int TextureToUse) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Box.CopyAbsoluteBoneTransformsTo(G_boneTransforms);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Box.Meshes) {
            foreach(Microsoft.Xna.Framework.Graphics.BasicEffect effect in mesh.Effects) {
                effect.View = view;
                effect.Projection = projection;
                effect.World = transform;
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                effect.FogEnd = G_Fog_End;
                effect.FogEnabled = G_Fog_OnOff;
                effect.TextureEnabled = true;
                effect.Texture = Textures[TextureToUse];
                effect.LightingEnabled = true;
                effect.DirectionalLight0.DiffuseColor = G_Light_Torch_Color;
                effect.AmbientLightColor = G_Light_Ambient_Color;
                effect.DirectionalLight0.Direction = Microsoft.Xna.Framework.Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    private void Draw_Floor1(Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int Floor_REF) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Floor1.CopyAbsoluteBoneTransformsTo(G_boneTransforms2);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Floor1.Meshes) {
            foreach(Microsoft.Xna.Framework.Graphics.BasicEffect effect in mesh.Effects) {
                // Transparency
                effect.Alpha = 1.0f;
                effect.View = view;
                effect.Projection = projection;
                effect.World = transform;
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                effect.FogEnd = G_Fog_End;
                effect.FogEnabled = G_Fog_OnOff;
                effect.TextureEnabled = true;
                // Floor textures are offset by 200, while ceilings index Textures directly with
                // the same kind of reference.
                effect.Texture = Textures[200 + Floor_REF];
                effect.LightingEnabled = true;
                effect.DirectionalLight0.DiffuseColor = G_Light_Torch_Color;
                // Floors and ceilings get triple ambient light, so they stay visible beyond the
                // torch beam.
                effect.AmbientLightColor = G_Light_Ambient_Color * 3;
                effect.DirectionalLight0.Direction = Microsoft.Xna.Framework.Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    private void Draw_Ceiling(Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection, Microsoft.Xna.Framework.Vector3 ObjectXYZ, int Floor_REF) {
        var transform = Microsoft.Xna.Framework.Matrix.Identity;
        // The floor mesh is flipped 180 degrees about X so it faces downward as a ceiling.
        transform *= Microsoft.Xna.Framework.Matrix.CreateRotationX(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(180)));
        transform *= Microsoft.Xna.Framework.Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Floor1.CopyAbsoluteBoneTransformsTo(G_boneTransforms2);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Floor1.Meshes) {
            foreach(Microsoft.Xna.Framework.Graphics.BasicEffect effect in mesh.Effects) {
                // Transparency
                effect.Alpha = 1.0f;
                effect.View = view;
                effect.Projection = projection;
                effect.World = transform;
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                effect.FogEnd = G_Fog_End;
                effect.FogEnabled = G_Fog_OnOff;
                effect.TextureEnabled = true;
                effect.Texture = Textures[Floor_REF];
                effect.LightingEnabled = true;
                effect.DirectionalLight0.DiffuseColor = G_Light_Torch_Color;
                effect.AmbientLightColor = G_Light_Ambient_Color * 3;
                effect.DirectionalLight0.Direction = Microsoft.Xna.Framework.Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    private void Draw_LightMap() {
        // A value of 0 turns the light map off, and any other value turns it on.
        if(G_LightMap_OnOff == 0) return;
        LightMap_2(Textures[2]);
        spriteBatch.Begin();
        spriteBatch.End();
    }

    private void Draw_GAME_STATE_INIT_AFTER_MAINMENU() {
        // The text sways between 0 and 6 and slides by plus or minus 10, while its size pulses
        // between 0.96 and 1.04. G_Frame_Counter drives all three.
        var LV_Text_Angle = (int)((int)(3) * System.Math.Sin(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter / 2))));
        LV_Text_Angle += (int)(3);
        var LV_Text_Slide = (int)((int)(10) * System.Math.Sin(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter / 5))));
        var LV_Text_Size = (float)((float)(1.0) + System.Math.Sin(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter / 4))) * 0.04f);

        /* * * * * Clear all sprites at first...then other stuff will be drawn afterwards...THIS IS VERY IMPORTANT * DO NOT DELETE * * * * * */
        spriteBatch.Begin();
        spriteBatch.End();

        /* * * * * * * * * SELECTION MENU  * * * * * * * * */
        if(Player_X < (float)(0)) Player_X = (float)(0);
        // Player_X is kept within 0 to 12800 while the menu is showing.
        if(Player_X > (float)(12800)) Player_X = (float)(12800);
        Print_Text((int)(340), (int)(100), "SELECT OPTION", Microsoft.Xna.Framework.Color.YellowGreen, (float)(0.65), (int)(1), (int)(1));

        // The pulse ranges over 0 to 10, which adds up to 10/700, about 0.014, to the text scale.
        var LV_PlayTextSize = (int)((int)(5) * System.Math.Sin(Microsoft.Xna.Framework.MathHelper.ToRadians((float)(G_Frame_Counter * GAME_STATE_PRESS_START))));
        LV_PlayTextSize += (int)(5);
        var LV_RED_1 = Microsoft.Xna.Framework.Color.Red;
        // An option of 1 or less counts as the first entry, so 0 also highlights CONTINUE.
        if(G_Menu_SelectedOption <= 1) LV_RED_1 = Microsoft.Xna.Framework.Color.White;
        var LV_RED_2 = Microsoft.Xna.Framework.Color.Red;
        if(G_Menu_SelectedOption == 2) LV_RED_2 = Microsoft.Xna.Framework.Color.White;
        var LV_RED_3 = Microsoft.Xna.Framework.Color.Red;
        if(G_Menu_SelectedOption == 3) LV_RED_3 = Microsoft.Xna.Framework.Color.White;
        var LV_RED_4 = Microsoft.Xna.Framework.Color.Red;
        if(G_Menu_SelectedOption == 4) LV_RED_4 = Microsoft.Xna.Framework.Color.White;
        var LV_RED_5 = Microsoft.Xna.Framework.Color.Red;
        if(G_Menu_SelectedOption == 5) LV_RED_5 = Microsoft.Xna.Framework.Color.White;
        var LV_RED_6 = Microsoft.Xna.Framework.Color.Red;
        if(G_Menu_SelectedOption == 6) LV_RED_6 = Microsoft.Xna.Framework.Color.White;
        Print_Text(360, 340, "a  CONTINUE GAME a", LV_RED_1, 0.4f + LV_PlayTextSize / 700f, (int)(1), (int)(0));
        Print_Text(410, 410, "x  START NEW GAME x", LV_RED_2, 0.3f + LV_PlayTextSize / 700f, (int)(1), (int)(0));

        if(G_Menu_SelectedOption == 1) Print_Text((int)(380), (int)(560), "CONTINUE LAST GAME", Microsoft.Xna.Framework.Color.Yellow, (float)(0.4), (int)(1), (int)(1));
        if(G_Menu_SelectedOption == 2) Print_Text((int)(290), (int)(560), "REPLACE ANY SAVED GAME DATA", Microsoft.Xna.Framework.Color.Yellow, (float)(0.4), (int)(1), (int)(1));
    }

    /* * * * * * * * * * STORYBOARD ORIGIN is (128,104)...IMAGES ARE 1024,512 * * * * * * * * * * */
    private void Draw_StoryBoard_Frame_HalfSize(int TextureRef, int FrameRef, Microsoft.Xna.Framework.Vector2 OffsetXY) {
        // The texture is a 2-wide grid of 512x256 panels, so frame 3 comes from (512,256). Frames
        // 0 to 3 cover a 1024x512 sheet.
        var Panel_X = (int)((int)(FrameRef) % (int)(2)) * 512;
        var Panel_Y = (int)((int)(FrameRef) / (int)(2)) * 256;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Microsoft.Xna.Framework.Rectangle(128 + (int)(OffsetXY.X), 104 + (int)(OffsetXY.Y), 512, 256), new Microsoft.Xna.Framework.Rectangle(Panel_X, Panel_Y, 512, 256), Microsoft.Xna.Framework.Color.White);
        spriteBatch.End();
    }

    private void Draw_StoryBoard_Frame(int TextureRef, int FrameRef, Microsoft.Xna.Framework.Vector2 OffsetXY) {
        var Panel_X = (int)((int)(FrameRef) % (int)(2)) * 512;
        var Panel_Y = (int)((int)(FrameRef) / (int)(2)) * 256;
        spriteBatch.Begin();
        // The 512x256 panel is stretched to 1024x512, which is twice its size.
        spriteBatch.Draw(Textures[TextureRef], new Microsoft.Xna.Framework.Rectangle(128 + (int)(OffsetXY.X), 104 + (int)(OffsetXY.Y), 1024, 512), new Microsoft.Xna.Framework.Rectangle(Panel_X, Panel_Y, 512, 256), Microsoft.Xna.Framework.Color.White);
        spriteBatch.End();
    }

    private void Draw_StoryBoard_BackDrop(int TextureRef) {
        spriteBatch.Begin();
        // The source rectangle is the actual screen size, drawn into the 1024x512 story area.
        spriteBatch.Draw(Textures[TextureRef], new Microsoft.Xna.Framework.Rectangle(128, 104, 1024, 512), new Microsoft.Xna.Framework.Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), Microsoft.Xna.Framework.Color.White);
        spriteBatch.End();
    }

    private void Draw_StoryBoard_Part(int TextureRef, int OffsetX, int OffsetY, int StartX, int StartY, int SizeX, int SizeY, float Alpha) {
        // Alpha is clamped to 0 to 1 before it scales the white tint.
        if(Alpha < (float)(0)) Alpha = 0;
        if(Alpha > (float)(1)) Alpha = 1;

        var C_Color = Microsoft.Xna.Framework.Color.White;
        C_Color *= Alpha;
        spriteBatch.Begin();
        // The destination is double the source size, so one texel becomes a 2x2 block.
        spriteBatch.Draw(Textures[TextureRef], new Microsoft.Xna.Framework.Rectangle((int)(128 + OffsetX), (int)(104 + OffsetY), (int)(SizeX * 2), (int)(SizeY * 2)), new Microsoft.Xna.Framework.Rectangle(StartX, StartY, SizeX, SizeY), C_Color);
        spriteBatch.End();
    }

    private void Draw_StoryBoard_Part_HalfSize(int TextureRef, int OffsetX, int OffsetY, int StartX, int StartY, int SizeX, int SizeY, float Alpha) {
        if(Alpha < (float)(0)) Alpha = 0;
        if(Alpha > (float)(1)) Alpha = 1;

        var C_Color = Microsoft.Xna.Framework.Color.White;
        C_Color *= Alpha;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Microsoft.Xna.Framework.Rectangle((int)(128 + OffsetX), (int)(104 + OffsetY), (int)(SizeX), (int)(SizeY)), new Microsoft.Xna.Framework.Rectangle(StartX, StartY, SizeX, SizeY), C_Color);
        spriteBatch.End();
    }
} // END OF Game1 CLASS
} // END OF NAMESPACE
