/*
 * Draws the game's 3D scene pieces (skinned enemies, props, boxes, floor and ceiling tiles) and
 * its 2D menu and storyboard sprites. Draw_3D_Baddies scans enemy slots, culls by distance and a
 * rough view cone, builds a world matrix and passes it to Draw_SkinnedModel, which applies the
 * animation's skin transforms. The vector-based Draw_Model overloads only build a world matrix and
 * then call the Matrix overload, which sets texture, fog and torch lighting on each BasicEffect.
 * All 3D drawing shares the global fog and light colors, and picks textures from the shared
 * Textures table by index offsets (100 + model for skinned models, 200 + index for floors). Each
 * storyboard method opens and closes its own SpriteBatch pass and places its output relative to a
 * screen origin of (128,104).
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Blaster {
public partial class Game1 : Game {

    /// <summary>
    /// Uses the current bone pose from this slot's animation player. The model index is 60 + Image
    /// and its texture is at 100 + that index, so Image 3 uses G_Models[63] and Textures[163]. Each
    /// mesh effect is cast to SkinnedEffect by the foreach, so a mesh with any other effect type
    /// throws InvalidCastException.
    /// </summary>
    private void Draw_SkinnedModel(int Baddie_REF, GameTime gameTime, Matrix view, Matrix projection, Matrix world) {
        var skinTransforms = Baddie_Data[Baddie_REF].Anim_Player.GetSkinTransforms();
        int Model_REF = 60 + Baddie_Data[Baddie_REF].Image;

        // Render the skinned mesh.
        foreach(var mesh in G_Models[Model_REF].Meshes) {
            foreach(SkinnedEffect effect in mesh.Effects) {
                effect.SetBoneTransforms(skinTransforms);
                effect.Texture = Textures[100 + Model_REF];
                effect.FogColor = G_Fog_Color;
                effect.FogStart = G_Fog_Start;
                // Fog ends at 0.8 of the global distance, so enemies vanish into fog sooner than
                // scenery drawn with the full G_Fog_End.
                effect.FogEnd = G_Fog_End * 0.8f;
                effect.FogEnabled = G_Fog_OnOff;
                effect.World = world;
                effect.View = view;
                effect.Projection = projection;
                effect.EnableDefaultLighting();
                effect.SpecularColor = new Vector3(0.25f);
                effect.SpecularPower = 16f;
            }
            mesh.Draw();
        }
    }

    private void Draw_3D_Baddies() {
        var projection = G_Projection;
        var view = G_View;
        var MY_Position = new Vector2(0, 0);
        var Diff_To_Player = new Vector3(0, 0, 0);
        var Relative_Position = new Vector3(0, 0, 0);
        float Model_Scale = 0f;
        int Baddie_Image = 0;
        float Additional_Angle = 0f;
        // Every baddie slot is scanned. A slot whose Image is 0 or below is treated as empty and
        // skipped.
        for(int i = 0; i < BADDIE_MAX_DATA; i++) {
            Baddie_Image = Baddie_Data[i].Image;
            if(Baddie_Image > 0) {
                MY_Position = Baddie_Data[i].Coords;
                // Distance is measured on the ground plane only: the slot's 2D Coords.Y maps to
                // world Z, and height is ignored.
                Diff_To_Player = new Vector3(MY_Position.X, 0, MY_Position.Y) - new Vector3(Player_X, 0, Player_Y);
                // Only enemies within 450 map units of the player are considered; the rest are
                // skipped before any matrix work.
                if(Diff_To_Player.Length() < 450) {
                    // Map units are scaled by 10/64 into model space, so an offset of 448 becomes
                    // 70. The height is then reset to a default of -2 before the per-image
                    // overrides below.
                    Diff_To_Player *= 10;
                    Diff_To_Player /= 64f;
                    Diff_To_Player.Y = -2;
                    Additional_Angle = 0f;
                    Model_Scale = 1f;
                    // Per-image scale and height overrides. Image 2 ends at height -2 + 4.4 = 2.4
                    // and gets an extra 90 degree turn. Images above 8 keep scale 1 and height -2.
                    if(Baddie_Image == 1) Model_Scale = 0.4f;
                    if(Baddie_Image == 2) {
                        Model_Scale = 0.4f;
                        Diff_To_Player += new Vector3(0, 4.4f, 0);
                        Additional_Angle = 90f;
                    }
                    if(Baddie_Image == 3) Model_Scale = 1f;
                    if(Baddie_Image == 4) {
                        Diff_To_Player.Y = -3;
                        Model_Scale = 1f;
                    }
                    if(Baddie_Image == 5) {
                        Diff_To_Player.Y = -5;
                        Model_Scale = 1f;
                    }
                    if(Baddie_Image == 6) {
                        Diff_To_Player.Y = -2.5f;
                        Model_Scale = 1f;
                    }
                    if(Baddie_Image == 7) {
                        Diff_To_Player.Y = 0;
                        Model_Scale = 1f;
                    }
                    if(Baddie_Image == 8) {
                        Diff_To_Player.Y = 0.75f;
                        Model_Scale = 1f;
                    }

                    // The returned vector's Z and X drive the visibility test below.
                    Relative_Position = Calculate_Relative_View_Vector(Diff_To_Player, Player_Facing_Angle);
                    // Rough horizontal view-cone test: Z must exceed -10 so that Z + 10 is
                    // positive, then |X / (Z + 10)| must be at most 1.1. With Z = 0, X = 5 gives
                    // 0.5 and is drawn, while X = 15 gives 1.5 and is skipped.
                    if(Relative_Position.Z > -10) {
                        float baddie_relative_X = Relative_Position.X / (Relative_Position.Z + 10);
                        if(baddie_relative_X < 0) baddie_relative_X = baddie_relative_X * -1;
                        if(baddie_relative_X <= 1.1f) {
                            // Facing is 360 - angle + 180 + extra degrees, so an angle of 90 with
                            // no extra gives 450, the same as 90. Rotation, then scale, then
                            // translation are chained in that order, and the translation is the
                            // scaled offset from the player.
                            var extra_rot = Matrix.CreateRotationY(MathHelper.ToRadians(360f - Baddie_Data[i].RotationAngleDegrees + 180 + Additional_Angle));
                            extra_rot = extra_rot * Matrix.CreateScale(Model_Scale);
                            extra_rot = extra_rot * Matrix.CreateTranslation(Diff_To_Player);

                            Draw_SkinnedModel(i, G_gameTime, view, projection, extra_rot);

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// RotationDirection 1, 2 and 3 turn the model 270, 180 and 90 degrees about Y. 0 or any other
    /// value leaves it unturned.
    /// </summary>
    private void Draw_Model(int Model_REF, Matrix view, Matrix projection, float XorZ_Angle_Rot, Vector3 ObjectXYZ, int TextureToUse, int RotationDirection) {
        var transform = Matrix.Identity;
        if(RotationDirection != 0) {
            if(RotationDirection == 1) transform = Matrix.CreateRotationY(MathHelper.ToRadians(270));
            if(RotationDirection == 2) transform = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            if(RotationDirection == 3) transform = Matrix.CreateRotationY(MathHelper.ToRadians(90));
        }

        // The tilt angle is applied after the Y turn, about world Z for directions 0 and 2 and
        // about world X for 1 and 3. Values outside 0 to 3 get no tilt at all.
        if(RotationDirection == 0 || RotationDirection == 2) transform *= Matrix.CreateRotationZ(MathHelper.ToRadians(XorZ_Angle_Rot));
        if(RotationDirection == 1 || RotationDirection == 3) transform *= Matrix.CreateRotationX(MathHelper.ToRadians(XorZ_Angle_Rot));
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, 1f);
    }

    /// <summary>
    /// Same Y turn codes as the tilting overload, with no tilt and full opacity.
    /// </summary>
    private void Draw_Model(int Model_REF, Matrix view, Matrix projection, Vector3 ObjectXYZ, int TextureToUse, int RotationDirection) {
        var transform = Matrix.Identity;
        if(RotationDirection != 0) {
            if(RotationDirection == 1) transform = Matrix.CreateRotationY(MathHelper.ToRadians(270));
            if(RotationDirection == 2) transform = Matrix.CreateRotationY(MathHelper.ToRadians(180));
            if(RotationDirection == 3) transform = Matrix.CreateRotationY(MathHelper.ToRadians(90));
        }
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, 1f);
    }

    /// <summary>
    /// Spinning models turn G_Frame_Counter / 2 degrees about Y, one full turn every 720 frames.
    /// </summary>
    private void Draw_Model(int Model_REF, Matrix view, Matrix projection, Vector3 ObjectXYZ, int TextureToUse, bool IsSpinning) {
        var transform = Matrix.Identity;
        if(IsSpinning) {
            transform = Matrix.CreateRotationY(MathHelper.ToRadians(G_Frame_Counter / 2f));
        }
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        Draw_Model(Model_REF, view, projection, transform, TextureToUse, 1f);
    }

    /// <summary>
    /// Every other Draw_Model overload ends here with Alpha 1. The first Meshes.Count bones of the
    /// shared Model are overwritten with a frame-based Y rotation, and those values stay on the
    /// Model after the call. G_boneTransforms is reallocated to this model's bone count on every
    /// call, and Draw_Box later writes into that same array.
    /// </summary>
    private void Draw_Model(int Model_REF, Matrix view, Matrix projection, Matrix world, int TextureToUse, float Alpha) {
        for(var i = 0; i < G_Models[Model_REF].Meshes.Count; i++) {
            G_Models[Model_REF].Bones[i].Transform = Matrix.CreateRotationY(MathHelper.ToRadians(G_Frame_Counter / 10));
        }
        /* * * * * ALLOCATE BONE ARRAY * * * * */
        G_boneTransforms = new Matrix[G_Models[Model_REF].Bones.Count];

        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Models[Model_REF].CopyAbsoluteBoneTransformsTo(G_boneTransforms);

        /* * * * * * * * * PROGRESSIVE DARKNESS FOR MODEL W/TORCH * * * * * * * * */
        var TMP_Camera_Dir = G_Camera_Direction;
        // Bob sine lies in -1..1, with Player_Bobbing_Counter read as degrees.
        float TMP_Bobbing_Angle = (float)Math.Sin(MathHelper.ToRadians(Player_Bobbing_Counter));
        float TMP_Dir_Factor = 0f;
        // For the weapon models (rifle 1-2, pistol 7-8, shotgun 11-12), the torch direction sways
        // with the walk bob by 0.1 of the sine. All other models keep a steady light.
        if(Model_REF == 1 || Model_REF == 2 || Model_REF == 7 || Model_REF == 8 || Model_REF == 11 || Model_REF == 12) TMP_Dir_Factor = 0.1f;
        // The light points along the player's facing, measured in radians. Facing 0 gives (0, 0,
        // -1). For weapon models at full bob the direction is offset by 0.1 rad, about 5.7
        // degrees.
        TMP_Camera_Dir.X = (float)Math.Sin(Player_Facing_Angle + TMP_Bobbing_Angle * TMP_Dir_Factor);
        TMP_Camera_Dir.Y = 0;
        TMP_Camera_Dir.Z = (float)-Math.Cos(Player_Facing_Angle + TMP_Bobbing_Angle * TMP_Dir_Factor);

        foreach(var mesh in G_Models[Model_REF].Meshes) {
            foreach(BasicEffect effect in mesh.Effects) {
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
                // The vector is already unit length on the XZ plane; normalizing keeps the light
                // direction a unit vector.
                effect.DirectionalLight0.Direction = Vector3.Normalize(TMP_Camera_Dir);
            }
            mesh.Draw();
        }
    }

    /// <summary>
    /// Copies into G_boneTransforms without allocating it, so a Draw_Model call must have already
    /// sized that array to at least the box model's bone count. Alpha and DirectionalLight0.Enabled
    /// are not set here, so they keep whatever values the box effects already hold.
    /// </summary>
    private void Draw_Box(Matrix view, Matrix projection, Vector3 ObjectXYZ, int TextureToUse) {
        var transform = Matrix.Identity;
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Box.CopyAbsoluteBoneTransformsTo(G_boneTransforms);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Box.Meshes) {
            foreach(BasicEffect effect in mesh.Effects) {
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
                effect.DirectionalLight0.Direction = Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    /// <summary>
    /// Floor textures live at 200 + Floor_REF, so Floor_REF 3 uses Textures[203]. Ambient light is
    /// tripled to keep the floor visible beyond the torch.
    /// </summary>
    private void Draw_Floor1(Matrix view, Matrix projection, Vector3 ObjectXYZ, int Floor_REF) {
        var transform = Matrix.Identity;
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Floor1.CopyAbsoluteBoneTransformsTo(G_boneTransforms2);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Floor1.Meshes) {
            foreach(BasicEffect effect in mesh.Effects) {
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
                effect.Texture = Textures[200 + Floor_REF];
                effect.LightingEnabled = true;
                effect.DirectionalLight0.DiffuseColor = G_Light_Torch_Color;
                effect.AmbientLightColor = G_Light_Ambient_Color * 3;
                effect.DirectionalLight0.Direction = Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    /// <summary>
    /// Reuses the floor model flipped 180 degrees about X so its face points down. Its texture
    /// index is Floor_REF itself, with no 200 offset.
    /// </summary>
    private void Draw_Ceiling(Matrix view, Matrix projection, Vector3 ObjectXYZ, int Floor_REF) {
        var transform = Matrix.Identity;
        transform *= Matrix.CreateRotationX(MathHelper.ToRadians(180));
        transform *= Matrix.CreateTranslation(ObjectXYZ);
        /* * * * * Copy bone Absolute for RENDERING * * * * */
        G_Model_Floor1.CopyAbsoluteBoneTransformsTo(G_boneTransforms2);
        /* * * * * RENDER 3D OBJECT ATTRIBUTES * * * * */
        foreach(var mesh in G_Model_Floor1.Meshes) {
            foreach(BasicEffect effect in mesh.Effects) {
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
                effect.DirectionalLight0.Direction = Vector3.Normalize(G_Camera_Direction);
            }
            mesh.Draw();
        }
    }

    /// <summary>
    /// Returns without drawing when G_LightMap_OnOff is 0.
    /// </summary>
    private void Draw_LightMap() {
        if(G_LightMap_OnOff == 0) return;
        LightMap_2(Textures[2]);
        spriteBatch.Begin();
        spriteBatch.End();
    }

    private void Draw_GAME_STATE_INIT_AFTER_MAINMENU() {
        /* * * * * Clear all sprites at first...then other stuff will be drawn afterwards...THIS IS VERY IMPORTANT * DO NOT DELETE * * * * * */
        spriteBatch.Begin();
        spriteBatch.End();

        /* * * * * * * * * SELECTION MENU  * * * * * * * * */
        if(Player_X < 0) Player_X = 0;
        // Player_X is clamped to 0..12800 while this menu is shown.
        if(Player_X > 12800) Player_X = 12800;
        Print_Text(340, 100, "SELECT OPTION", Color.YellowGreen, 0.65f, 1, 1);

        // Pulse size is 5 * sin(frame * 10 degrees) + 5, ranging 0..10 with a 36-frame period. The
        // int cast truncates toward zero, and dividing by 700 adds at most about 0.014 to the text
        // scale.
        int LV_PlayTextSize = (int)(5 * Math.Sin(MathHelper.ToRadians(G_Frame_Counter * 10)));
        LV_PlayTextSize += 5;
        var LV_RED_1 = Color.Red;
        // An option of 1 or below, including 0, highlights CONTINUE in white. Any other value
        // leaves it red.
        if(G_Menu_SelectedOption <= 1) LV_RED_1 = Color.White;
        var LV_RED_2 = Color.Red;
        if(G_Menu_SelectedOption == 2) LV_RED_2 = Color.White;
        Print_Text(360, 340, "a  CONTINUE GAME a", LV_RED_1, 0.4f + LV_PlayTextSize / 700f, 1, 0);
        Print_Text(410, 410, "x  START NEW GAME x", LV_RED_2, 0.3f + LV_PlayTextSize / 700f, 1, 0);

        // A description line appears only for options 1 and 2.
        if(G_Menu_SelectedOption == 1) Print_Text(380, 560, "CONTINUE LAST GAME", Color.Yellow, 0.4f, 1, 1);
        if(G_Menu_SelectedOption == 2) Print_Text(290, 560, "REPLACE ANY SAVED GAME DATA", Color.Yellow, 0.4f, 1, 1);
    }

    /* * * * * * * * * * STORYBOARD ORIGIN is (128,104)...IMAGES ARE 1024,512 * * * * * * * * * * */
    private void Draw_StoryBoard_Frame_HalfSize(int TextureRef, int FrameRef, Vector2 OffsetXY) {
        // The texture is read as a two-column grid of 512x256 panels, so FrameRef 3 gives source
        // (512, 256). This version draws the panel at its native size.
        int Panel_X = FrameRef % 2 * 512;
        int Panel_Y = FrameRef / 2 * 256;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Rectangle(128 + (int)OffsetXY.X, 104 + (int)OffsetXY.Y, 512, 256), new Rectangle(Panel_X, Panel_Y, 512, 256), Color.White);
        spriteBatch.End();
    }

    /// <summary>
    /// Same panel lookup as the half-size version, but stretched 2x to 1024x512 on screen.
    /// </summary>
    private void Draw_StoryBoard_Frame(int TextureRef, int FrameRef, Vector2 OffsetXY) {
        int Panel_X = FrameRef % 2 * 512;
        int Panel_Y = FrameRef / 2 * 256;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Rectangle(128 + (int)OffsetXY.X, 104 + (int)OffsetXY.Y, 1024, 512), new Rectangle(Panel_X, Panel_Y, 512, 256), Color.White);
        spriteBatch.End();
    }

    /// <summary>
    /// Uses a screen-sized source rectangle from the texture's top-left corner and scales it into
    /// the 1024x512 storyboard area.
    /// </summary>
    private void Draw_StoryBoard_BackDrop(int TextureRef) {
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Rectangle(128, 104, 1024, 512), new Rectangle(0, 0, SCREEN_WIDTH_ACTUAL, SCREEN_HEIGHT_ACTUAL), Color.White);
        spriteBatch.End();
    }

    /// <summary>
    /// Alpha is clamped to 0..1 and multiplied into white, fading all color channels as well as
    /// alpha. The source region is drawn at double size, so a 100x50 region covers 200x100 on
    /// screen.
    /// </summary>
    private void Draw_StoryBoard_Part(int TextureRef, int OffsetX, int OffsetY, int StartX, int StartY, int SizeX, int SizeY, float Alpha) {
        if(Alpha < 0) Alpha = 0;
        if(Alpha > 1) Alpha = 1;

        Color Tint_Color = Color.White;
        Tint_Color *= Alpha;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Rectangle(128 + OffsetX, 104 + OffsetY, SizeX * 2, SizeY * 2), new Rectangle(StartX, StartY, SizeX, SizeY), Tint_Color);
        spriteBatch.End();
    }

    /// <summary>
    /// Same clamping and fade as Draw_StoryBoard_Part, but the region is drawn at 1:1.
    /// </summary>
    private void Draw_StoryBoard_Part_HalfSize(int TextureRef, int OffsetX, int OffsetY, int StartX, int StartY, int SizeX, int SizeY, float Alpha) {
        if(Alpha < 0) Alpha = 0;
        if(Alpha > 1) Alpha = 1;

        Color Tint_Color = Color.White;
        Tint_Color *= Alpha;
        spriteBatch.Begin();
        spriteBatch.Draw(Textures[TextureRef], new Rectangle(128 + OffsetX, 104 + OffsetY, SizeX, SizeY), new Rectangle(StartX, StartY, SizeX, SizeY), Tint_Color);
        spriteBatch.End();
    }
} // END OF Game1 CLASS
} // END OF NAMESPACE
