/*
 * Renders the first-person 3D view each frame. Draw_3D picks the clear and fog colours and builds
 * the projection and view matrices, storing them in G_Projection and G_View. It then walks the map
 * cells around the player and draws floor, ceiling and block models for cells that pass a rough
 * view test, followed by baddies, particles, the held weapon and its muzzle flash. The player sits
 * at the origin and the map is placed around him, each cell offset in 10-unit steps. Drawing also
 * advances state: the death animation, recoil and flash decay, and the open/close counters of two
 * animated block types, written back with SetBlock_SxSy.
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
		//----------
		void Draw_3D()
		{
			int count = 0;

			Color background_color = Color.Black;
			//---
			if (G_Game_Mode != GAME_MODE_GESTATION)
			{
				background_color = Color.Black;

				// Outside gestation mode the fog uses the main-game colour over a black clear.
				// Levels 4 and 8 instead clear to OrangeRed and convert its bytes into the 0–1 fog
				// vector, so distant geometry fades into the background colour.
				G_Fog_Color = C_FOG_COLOR_MAIN_GAME;
				if (G_GameLevel == 4 || G_GameLevel == 8)
				{
					background_color = Color.OrangeRed;
					G_Fog_Color.X = background_color.R / 255F;
					G_Fog_Color.Y = background_color.G / 255F;
					G_Fog_Color.Z = background_color.B / 255F;
				}
			}
			else
			{
				// In gestation mode the fog vector is the source: its 0–1 components are scaled by
				// 255 and truncated into the clear colour's bytes, so fog and background match.
				background_color = Color.Black;
				background_color.R = (byte)(C_FOG_COLOR_GESTATION_GAME.X*255F);
				background_color.G = (byte)(C_FOG_COLOR_GESTATION_GAME.Y*255F);
				background_color.B = (byte)(C_FOG_COLOR_GESTATION_GAME.Z*255F);
				G_Fog_Color = C_FOG_COLOR_GESTATION_GAME;
			}

			//---
			// Depth clears to the far plane, 1; OpenGL does not clamp a larger value the way XNA did.
			GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, background_color, 1, 0);
			//---
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, DepthStencilState.Default, null);
			spriteBatch.End();

			//---
			float zoom_movement_addon = (float)Math.Sin(MathHelper.ToRadians(Player_Weapon_Aiming * 90));
			// Aiming narrows the field of view: 60 - sin(aiming × 90°) × 15 gives 60° at aiming 0
			// and 45° at aiming 1.
			Matrix projection_matrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60 - zoom_movement_addon * 15), GraphicsDevice.Viewport.AspectRatio, .1F, 100.0F);
			// Kept so Draw_3D_Particles draws with the same zoom as the world.
			G_Projection = projection_matrix;

			//---
			G_Camera_Direction.X = (float)Math.Sin(Player_Facing_Angle);
			// A horizontal unit vector from the facing angle: angle 0 points along -Z, a quarter
			// turn along +X.
			G_Camera_Direction.Y = 0;
			G_Camera_Direction.Z = -(float)Math.Cos(Player_Facing_Angle);
			
			// The camera stays at the origin, so adding its position leaves the direction
			// unchanged and lets it serve as a look-at target.
			G_Camera_Pos = new Vector3(0, 0, 0); 
			G_Camera_Direction += G_Camera_Pos;

			//--- rifle bob anim ---
			float rifle_bobbing_counter = (float)Math.Sin(MathHelper.ToRadians(Player_Bobbing_Counter));
			// Head bob: sin(bobbing counter in degrees) × 0.025 moves the camera up and down by at
			// most 0.025.
			G_Camera_Pos.Y = rifle_bobbing_counter * .025F;
			//---
			if(Player_Death_Anim != -1) 
			{
				// -1 means alive. The sound plays once, on the first frame at 0, before the
				// counter is raised by 4 each frame.
				if(Player_Death_Anim == 0) GameAudio.Play(Audio.PLAYER_DEATH);
				//---
				Player_Death_Anim += 4;
				//---
				G_Camera_Pos.Y -= Player_Death_Anim / 10F;
				// The camera sinks by counter/10 and stops at -3, which it reaches once the
				// counter is 30 or more.
				if(G_Camera_Pos.Y < -3) G_Camera_Pos.Y = -3;
				//---
				if(Player_Death_Anim > 550)
				{
					// After 138 frames the counter passes 550 (552), health is reset to 100 and
					// the game state switches to the player-died state.
					Player_Health = 100;
					Game_State = GAME_STATE_GAME_PLAYER_DIED;
				}
			}
			//---
			Matrix view_matrix = Matrix.CreateLookAt(G_Camera_Pos, G_Camera_Direction, new Vector3(0, 1, 0));
			// The world view looks along this rotation's Forward, replacing the level view above.
			// The bob adds a roll of at most 0.007 radians.
			Matrix world_rotation = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle , Player_UpDown_Angle, rifle_bobbing_counter * 0.007F);

			//--- with some sick playing around, you can create an first person shooter ..
			view_matrix = Matrix.CreateLookAt(G_Camera_Pos, G_Camera_Pos + world_rotation.Forward, world_rotation.Up);

			//---
			G_View = view_matrix;
			//-----------------------------------
			int range = G_View_Range_MAX;
			//------------------------------
			Vector3 cam_to_ceil = new Vector3(0, 0, 0);
			Vector3 cam_to_ceil2;
			float draw_alpha = 0;
			int x_pos_block = 0;
			int y_pos_block = 0;
			int blck_floor1 = 0;
			int blck_level1_0 = 0;
			int blck_level2_0 = 0;
			int blck_level3_0 = 0;
			int blck_sw = 0;
			int temp_int = 0;
			int temp_int2 = 0;
			//--
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			//-----------------POLYGONS-BASED-STUFF-----------------
			for(int y=-range; y < range; y++)
			{
				// Block indices are the player's block plus the loop offset, so the loops cover 2
				// × range blocks per axis, from -range to range - 1.
				y_pos_block = (int)(Player_Y / C_MAP_BLOCK_SIZE)+y;
				//---
				for(int x=-range; x < range; x++)
				{
					x_pos_block = (int)(Player_X / C_MAP_BLOCK_SIZE)+x;
					//---
					cam_to_ceil.X = (x * 10) - ((Player_X % C_MAP_BLOCK_SIZE) * 10) / C_MAP_BLOCK_SIZE;
					cam_to_ceil.Z = (y * 10) - ((Player_Y % C_MAP_BLOCK_SIZE) * 10) / C_MAP_BLOCK_SIZE;

					// Each map block spans 10 world units. Subtracting the player's place inside
					// the block, scaled to 0–10, and adding 5 gives the block centre relative to
					// the player. Example: player halfway across block 1 with x = 0 gives X = 0 -
					// 5 + 5 = 0, centred on him.
					cam_to_ceil += new Vector3(5F, 0, 5F);

					// The offset is turned by the facing angle so the test below can work in
					// view-aligned axes.
					cam_to_ceil2 = Calculate_Relative_View_Vector(cam_to_ceil, Player_Facing_Angle);
					///---
					if(cam_to_ceil2.Z > -10)
					{
						// A wedge test measured from a point 10 units back: the cell passes when Z
						// exceeds -10 and |X| / (Z + 10) is at most 1.1, about 48° to either side.
						draw_alpha = cam_to_ceil2.X/(cam_to_ceil2.Z+10);
						if(draw_alpha < 0) draw_alpha *= -1;
					    if(draw_alpha <= 1.1F)
						{
							// Layer 0 holds floor values and layer 1 wall and model values. Layers
							// 2 and 3 are read further down.
							blck_level1_0 = Get_A_Block(x_pos_block, y_pos_block, 1);
							blck_floor1 = Get_A_Block(x_pos_block, y_pos_block, 0);
							//---
							if(G_Game_Mode != GAME_MODE_GESTATION && blck_floor1 != 9 && (blck_level1_0 >= 16 || blck_floor1 != 0))
							{
								// A ceiling tile is drawn 10 units up except in gestation mode,
								// when the floor value is 9, or when the cell has no floor and a
								// layer-1 value below 16.
								Draw_Ceiling(view_matrix, projection_matrix, cam_to_ceil + new Vector3(0, 10, 0), 206);
							}
							//---
							if(blck_floor1 != 0)
							{
								// The floor tile is drawn 10 units down with the floor value as
								// its type.
								Draw_Floor1(view_matrix, projection_matrix, cam_to_ceil + new Vector3(0, -10, 0), blck_floor1);
							}
							//-----------------
							if(blck_level1_0 != 0)
							{
										//---
										count += 1;
									//---
									if(blck_level1_0 >= 22 && blck_level1_0 <= 45)
									{
										//---
										temp_int = 221 + ((blck_level1_0-22)/4);
										// Values 22–45 form six groups of four. Example: 27 gives
										// texture 221 + 5/4 = 222 and last argument 5 % 4 = 1.
										Draw_Model(91, view_matrix, projection_matrix, cam_to_ceil, temp_int, (blck_level1_0-22)%4);
										//---
										Draw_Model(93, view_matrix, projection_matrix, cam_to_ceil, 240, (blck_level1_0-22)%4);
									}
									//---
									if(blck_level1_0 >= 46 && blck_level1_0 <= 51)
									{
										// Values 46–51 stack two model-3 blocks, with texture
										// 221–226, and put model 90 on the upper one.
										Draw_Model(3, view_matrix, projection_matrix, cam_to_ceil, 221+blck_level1_0-46, false);
										Draw_Model(3, view_matrix, projection_matrix, cam_to_ceil+new Vector3(0, 10, 0), 221+blck_level1_0-46, false);
										//---
										Draw_Model(90, view_matrix, projection_matrix, cam_to_ceil+new Vector3(0, 10, 0), 221, false);
									}
									//WALLS
									if(blck_level1_0 <= 20)
									{
										//WALL SWITCH
										//---
										if(blck_level1_0 == 7  && ((G_Frame_Counter / 10) % 4) == 0) blck_level1_0 = 22;
										//---
										temp_int = 220 + blck_level1_0;
										// Texture is 220 + value. Value 7 is swapped to 22 during
										// one of every four 10-frame spans, giving texture 242.
										// The 22–45 test has already run, so the swap only changes
										// the texture here.
										Draw_Model(3, view_matrix, projection_matrix, cam_to_ceil, temp_int, false);
									}
									//---
									if(blck_level1_0 >= 112 && blck_level1_0 <= 115)
									{
										// The block value itself is the model number and all four
										// share texture 312.
										temp_int = 312;
										Draw_Model(blck_level1_0, view_matrix, projection_matrix, cam_to_ceil, temp_int, false);
									}
									//---
									if(blck_level1_0 == 116)
									{
										Draw_Model(blck_level1_0, view_matrix, projection_matrix, cam_to_ceil, 316, false);
									}
									//---
									if(blck_level1_0 == 117)
									{
										Draw_Model(blck_level1_0, view_matrix, projection_matrix, cam_to_ceil, 317, false);
									}
									//---
									if(blck_level1_0 == 118)
									{
										Draw_Model(blck_level1_0, view_matrix, projection_matrix, cam_to_ceil, 318, false);
									}
									//---
									if(blck_level1_0 >= 119 && blck_level1_0 <= 122)
									{
										// The switch state from GetBlock_Sw adds an overlay. State
										// 1 uses model 20 with texture 132, state 2 uses model 21
										// with texture 134. Both show texture 135 for 5 of every
										// 50 frames. Other states draw no overlay.
										Draw_Model(119, view_matrix, projection_matrix, cam_to_ceil, 319, blck_level1_0 - 119);
										//---
										blck_sw = GetBlock_Sw(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE);
										temp_int = 132;
										temp_int2 = (G_Frame_Counter / 5) % 10;
										if(blck_sw == 1)
										{
											if(temp_int2 == 0) temp_int = 135;
											Draw_Model(20, view_matrix, projection_matrix, cam_to_ceil, temp_int, blck_level1_0 - 119);
										}
										//---
										if(blck_sw == 2)
										{
											temp_int = 134;
											if(temp_int2 == 0) temp_int = 135;
											Draw_Model(21, view_matrix, projection_matrix, cam_to_ceil, temp_int, blck_level1_0 - 119);
										}
									}
									//-----------
									if(blck_level1_0 >= 123 && blck_level1_0 <= 126)
									{
										//--- diode lights ---
										Draw_Model(123, view_matrix, projection_matrix, cam_to_ceil, 323, blck_level1_0 - 123);
									}
									//-----------
									if(blck_level1_0 >= 127 && blck_level1_0 <= 130)
									{
										//--- smoke fans ---
										Draw_Model(127, view_matrix, projection_matrix, cam_to_ceil, 327, blck_level1_0 - 127);
									}
									//----
									if(blck_level1_0 >= 132 && blck_level1_0 <= 135)
									{
										//--- CORPSE SEAT 1 ---
										Draw_Model(132, view_matrix, projection_matrix, cam_to_ceil, 332, blck_level1_0 - 132);
									}	
									//---
									if(blck_level1_0 >= 136 && blck_level1_0 <= 139)
									{
										//--- CORPSE SEAT 2 ---
										Draw_Model(136, view_matrix, projection_matrix, cam_to_ceil, 336, blck_level1_0 - 136);
									}	
									//---
									if(blck_level1_0 >= 140 && blck_level1_0 <= 143)
									{
										//--- CORPSE STAND 1 ---
										Draw_Model(140, view_matrix, projection_matrix, cam_to_ceil, 340, blck_level1_0 - 140);
									}	
									//---
									if(blck_level1_0 >= 144 && blck_level1_0 <= 147)
									{
										//--- CORPSE FLAT ---
										Draw_Model(144, view_matrix, projection_matrix, cam_to_ceil, 344, blck_level1_0 - 144);
									}	
									//---
									if(blck_level1_0 >= 148 && blck_level1_0 <= 151)
									{
										//--- CORPSE FLAT ---
										Draw_Model(148, view_matrix, projection_matrix, cam_to_ceil, 348, blck_level1_0 - 148);
									}	
									//---
									if(blck_level1_0 >= 152 && blck_level1_0 <= 155)
									{
										//--- CORPSE STAND ---
										Draw_Model(152, view_matrix, projection_matrix, cam_to_ceil, 352, blck_level1_0 - 152);
									}	
									//---
									if(blck_level1_0 >= 156 && blck_level1_0 <= 159)
									{
										//--- TOP LIGHT ---
										Draw_Model(156, view_matrix, projection_matrix, cam_to_ceil, 356, blck_level1_0 - 156);
									}
									
									if(blck_level1_0 >= 160 && blck_level1_0 <= 163)
									{
										// Open/close state lives per block in the SxSy vector: X
										// is a hold timer and Y is the opening amount, 0–200. It
										// advances only while the cell is in range and passes the
										// view test, once per drawn frame.
										blck_sw = GetBlock_Sw(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE);
										//---
										temp_int2 = 1;
										// Triggered when the player is in this block or one of its
										// four edge neighbours (x² + y² ≤ 1) and the switch state
										// is 0.
										if(x*x+y*y <= 1 && blck_sw == 0) temp_int2 = 0;
										//---
										Vector2 level_end_bonus = GetBlock_SxSy(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE);
										///---
										if(temp_int2 == 0 || (((level_end_bonus.Y > 0) && level_end_bonus.X == 200))) 
										{
											// While triggered, the hold timer is set to 30 and Y
											// climbs by 3. Y also keeps rising when X is 200 and Y
											// is above 0, though this code never sets X to 200.
											level_end_bonus.X = 30;
											level_end_bonus.Y += 3;
											// Y rises by 3 from 0 (3, 6, 9), so the sound plays on
											// the first step, as the sibling device below does at 8.
											if(level_end_bonus.Y == 3) GameAudio.Play(Audio.DOOR_OPEN);
											// From 0 the climb takes 67 frames: 198 + 3 = 201 is
											// clamped to 200 with a hold of 25.
											if(level_end_bonus.Y > 200) 
											{
												level_end_bonus.X = 25;
												level_end_bonus.Y = 200;
											}
										}
										else 
										{
											// Once untriggered, the hold timer counts down, the
											// close sound plays at 2, and then Y drops by 2 per
											// frame to 0 while X stays at 0.
											level_end_bonus.X -= 1;
											if(level_end_bonus.X == 2) GameAudio.Play(Audio.DOOR_CLOSE);
											if(level_end_bonus.X <= 0) 
											{
												level_end_bonus.X = 0;
												level_end_bonus.Y -= 2;
												if(level_end_bonus.Y < 0) level_end_bonus.Y = 0;
											}
										}
										///---
										SetBlock_SxSy(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE, level_end_bonus);
										// Three phases over Y. Lift rises 0–10 for Y 50–100, angle
										// 0–180 for Y 4–104, spread 0–5 for Y 80–130. Example: Y =
										// 90 gives lift 8, angle 154.8, spread 1.
										float lift = level_end_bonus.Y/2-25;
										lift = (lift * 10) / 25;
										if(lift < 0) lift = 0;
										if(lift > 10) lift = 10;
										float ang = level_end_bonus.Y/2-2;
										ang = (ang * 90) / 25;
										if(ang < 0) ang = 0;
										if(ang > 180) ang = 180;
										float dist = level_end_bonus.Y/2-40;
										dist = (dist * 5) / 25;
										if(dist < 0) dist = 0;
										if(dist > 5) dist = 5;
										///---
										Vector3 bonuspos_start = new Vector3(0 , lift, 0);
										Vector3 bonuspos_add2 = new Vector3(dist, 0 , 0);
										// Offsets 1 and 3 spread the side parts along -Z and +Z,
										// offset 0 along -X, and anything else along +X. Models
										// 162 and 163 move to opposite sides.
										if(blck_level1_0 - 160 == 1) bonuspos_add2 = new Vector3(0, 0 , -dist);
										if(blck_level1_0 - 160 == 3) bonuspos_add2 = new Vector3(0, 0 , dist);
										if(blck_level1_0 - 160 == 0) bonuspos_add2 = new Vector3(-dist, 0 , 0);
										//---
										Draw_Model(160, view_matrix, projection_matrix, cam_to_ceil + bonuspos_start, 360, blck_level1_0 - 160);
										//---
										Draw_Model(161, view_matrix, projection_matrix, ang, cam_to_ceil + bonuspos_start, 360, blck_level1_0 - 160);
										//---
										Draw_Model(162, view_matrix, projection_matrix, cam_to_ceil + bonuspos_add2, 360, blck_level1_0 - 160);
										//---
										Draw_Model(163, view_matrix, projection_matrix, cam_to_ceil - bonuspos_add2, 360, blck_level1_0 - 160);
									}
									
									if(blck_level1_0 >= 164 && blck_level1_0 <= 167)
									{
										//--- generator on ceiling ---
										Draw_Model(164, view_matrix, projection_matrix, cam_to_ceil, 364, blck_level1_0 - 164);
									}
									//---
									if(blck_level1_0 >= 168 && blck_level1_0 <= 171)
									{
										//--- spikes ---
										temp_int = 368;
										// Spikes show texture 135 for 5 of every 150 frames.
										temp_int2 = (G_Frame_Counter / 5) % 30;
										if(temp_int2 == 0) temp_int = 135;
										//---
										Draw_Model(168, view_matrix, projection_matrix, cam_to_ceil, temp_int, blck_level1_0 - 168);
									}	
									//---
									if(blck_level1_0 >= 172 && blck_level1_0 <= 175)
									{
										// Same open/close scheme with a faster ramp and a longer
										// hold: Y climbs by 8 with a hold of 100, and closes by 4
										// per frame.
										blck_sw = GetBlock_Sw(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE);
										//---
										temp_int2 = 1;
										if(x*x+y*y <= 1 && blck_sw == 0) temp_int2 = 0;
										//---
										Vector2 level_end_bonus = GetBlock_SxSy(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE);
										///---
										if(temp_int2 == 0 || (((level_end_bonus.Y > 0) && level_end_bonus.X == 200))) 
										{
											level_end_bonus.X = 100;
											level_end_bonus.Y += 8;
											if(level_end_bonus.Y == 8) GameAudio.Play(Audio.DOOR_OPEN);
											// 25 steps reach exactly 200. The next triggered frame
											// gives 208, clamped to 200 with the hold raised to
											// 175, so a fully open block waits 175 frames before
											// closing.
											if(level_end_bonus.Y > 200) 
											{
												level_end_bonus.X = 175;
												level_end_bonus.Y = 200;
											}
										}
										else 
										{
											level_end_bonus.X -= 1;
											if(level_end_bonus.X == 2) GameAudio.Play(Audio.DOOR_CLOSE);
											if(level_end_bonus.X <= 0) 
											{
												level_end_bonus.X = 0;
												level_end_bonus.Y -= 4;
												if(level_end_bonus.Y < 0) level_end_bonus.Y = 0;
											}
										}
										///---
										SetBlock_SxSy(x_pos_block * C_MAP_BLOCK_SIZE, y_pos_block * C_MAP_BLOCK_SIZE, level_end_bonus);

										///---
										Vector3 bonuspos_start = new Vector3(0 , level_end_bonus.Y * 10F/200F, 0);
										//---
										Draw_Model(172, view_matrix, projection_matrix, cam_to_ceil + bonuspos_start, 372+blck_sw, blck_level1_0 - 172);
									}
									//---
									if(blck_level1_0 >= 176 && blck_level1_0 <= 179)
									{
										//--- smoke lights ---
										Draw_Model(176, view_matrix, projection_matrix, cam_to_ceil, 376, blck_level1_0 - 176);
									}
									//---
									if(blck_level1_0 >= 180 && blck_level1_0 <= 183)
									{
										//--- toxic barrel ---
										Draw_Model(180, view_matrix, projection_matrix, cam_to_ceil, 380, blck_level1_0 - 180);
									}
									//---
									if(blck_level1_0 >= 184 && blck_level1_0 <= 187)
									{
										//--- toxic barrel ---
										Draw_Model(184, view_matrix, projection_matrix, cam_to_ceil, 380, blck_level1_0 - 184);
									}
									//---
									if(blck_level1_0 >= 188 && blck_level1_0 <= 191)
									{
										//--- toxic barrel ---
										Draw_Model(188, view_matrix, projection_matrix, cam_to_ceil, 388, blck_level1_0 - 188);
										// Values 188–191 draw two models, the second with texture
										// 166.
										Draw_Model(189, view_matrix, projection_matrix, cam_to_ceil, 166, blck_level1_0 - 188);
									}
									//---
									if(blck_level1_0 >= 192 && blck_level1_0 <= 195)
									{
										//--- toxic barrel_1 ---
										Draw_Model(192, view_matrix, projection_matrix, cam_to_ceil, 392, blck_level1_0 - 192);
									}
									//---
									if(blck_level1_0 >= 196 && blck_level1_0 <= 199)
									{
										//--- toxic barrel_1 ---
										Draw_Model(196, view_matrix, projection_matrix, cam_to_ceil, 392, blck_level1_0 - 196);
									}
									//---
									if(blck_level1_0 >= 200 && blck_level1_0 <= 203)
									{
										//--- toxic barrel_1 ---
										Draw_Model(200, view_matrix, projection_matrix, cam_to_ceil, 400, blck_level1_0 - 200);
									}
									//---
									if(blck_level1_0 >= 208 && blck_level1_0 <= 211)
									{
										//--- toxic barrel ---
										Draw_Model(208, view_matrix, projection_matrix, cam_to_ceil, 408, blck_level1_0 - 208);
									}
									//---
									if(blck_level1_0 >= 212 && blck_level1_0 <= 215)
									{
										//--- toxic barrel ---
										Draw_Model(212, view_matrix, projection_matrix, cam_to_ceil, 408, blck_level1_0 - 212);
									}
									//---
									if(blck_level1_0 >= 216 && blck_level1_0 <= 219)
									{
										//--- toxic barrel ---
										Draw_Model(216, view_matrix, projection_matrix, cam_to_ceil, 408, blck_level1_0 - 216);
									}
									//---
									if(blck_level1_0 >= 220 && blck_level1_0 <= 223)
									{
										//--- toxic barrel ---
										Draw_Model(220, view_matrix, projection_matrix, cam_to_ceil, 408, blck_level1_0 - 220);
									}
							}

							///--
							blck_level3_0 = Get_A_Block(x_pos_block, y_pos_block, 3);
							// Any nonzero layer-3 value draws model 10 two units below the cell
							// centre with texture 130.
							if(blck_level3_0 != 0)
							{
								//---
								Draw_Model(10 , view_matrix, projection_matrix, cam_to_ceil + new Vector3(0, -2 , 0), 130  , true);
							}
							//-----------SPRITES-----------------
							blck_level2_0 = Get_A_Block(x_pos_block, y_pos_block, 2);
							// Layer-2 values above 32 draw model 131. Values from 1 to 32 draw no
							// model and spawn a fire particle at the block's map position plus 32
							// on each axis, on every frame the cell is visible.
							if(blck_level2_0 != 0)
							{
								if(blck_level2_0 > 32) Draw_Model(131, view_matrix, projection_matrix, cam_to_ceil, 331, false);
								else
								{
									//--- sprite fire ---
									Create_A_Particle_Fire_1(new Vector2(x_pos_block*C_MAP_BLOCK_SIZE+32, y_pos_block*C_MAP_BLOCK_SIZE+32));
								}
							}
						}
					}
				}
			}
			//-----------------------------------
			if(Game_State == GAME_STATE_MENU_MAIN) return;
			//--- 3d baddies ---
			Draw_3D_Baddies();
			//--- draw particles ---
			GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
			// Particles are depth-tested against the world but write no depth, and are alpha
			// blended. Both states are restored to Default and Opaque for the draws that follow.
			GraphicsDevice.BlendState = BlendState.AlphaBlend;
			Draw_3D_Particles();
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			GraphicsDevice.BlendState = BlendState.Opaque;

			//---
			cam_to_ceil.X = 0;
			cam_to_ceil.Y -= 0.8F;
			cam_to_ceil.Z = 0;

			draw_alpha = 1 + (float)Math.Sin(MathHelper.ToRadians(G_Frame_Counter*55));
			draw_alpha *= 0.04F;
			cam_to_ceil += G_Camera_Direction * (2.1F - (draw_alpha * Player_Weapon_Recoil));
			cam_to_ceil.Z += (float)Math.Sin(Player_Facing_Angle)* 0.5F;
			cam_to_ceil.X += (float)Math.Cos(Player_Facing_Angle)* 0.5F;
			//---
			float rifle_move_y = 0;
			// Reloading runs from 1 towards 0. sin((1 - R) × 180°) × 1.4 dips the weapon down to
			// 1.4 at R = 0.5 and brings it back by 0.
			if(Player_Weapon_Reloading > 0) 
			{
				rifle_move_y = (float)Math.Sin(MathHelper.ToRadians((1- Player_Weapon_Reloading) * 180))*1.4F;
			}

			Matrix temp_matrix = Matrix.CreateRotationY(-Player_Facing_Angle - MathHelper.ToRadians(180));
			//---
			world_rotation = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle, MathHelper.ToRadians(-Player_UpDown_Angle), 0);
			// The weapon view uses its own rotation, treating Player_UpDown_Angle as degrees, with
			// no bob roll.
			view_matrix = Matrix.CreateLookAt(G_Camera_Pos, G_Camera_Pos + world_rotation.Forward, world_rotation.Up);
			///---
			draw_alpha = 1 + (float)Math.Sin(MathHelper.ToRadians(Player_Weapon_Recoil * 180));
			draw_alpha *= 0.04F;
			///---
			float firing_recoil_y = 1 + (float)Math.Sin(MathHelper.ToRadians(Player_Weapon_Recoil * 180));
			firing_recoil_y *= 0.12F;
			//---
			cam_to_ceil = new Vector3(0, -0.8F , 0);
			// Weapon 1 recovers 0.33 per frame, so recoil 1 is gone in 4 frames. Aiming moves it
			// up 0.2 and left 0.5, cancelling the later right shift of 0.5 so a fully aimed weapon
			// sits centred.
			if(Player_Weapon_Primary == 1) 
			{
				Player_Weapon_Recoil -= 0.33F;
				if(Player_Weapon_Recoil < 0) Player_Weapon_Recoil = 0;
				//++++
				firing_recoil_y = 0;
				cam_to_ceil += world_rotation.Up * Player_Weapon_Aiming * 0.2F;
				cam_to_ceil += world_rotation.Right * Player_Weapon_Aiming * -0.5F;
			}
			// Weapon 2 recovers 0.1 per frame with a sixfold kick. At recoil 1 the forward
			// distance becomes 2.1 - 0.24 = 1.86.
			if(Player_Weapon_Primary == 2) {
				Player_Weapon_Recoil -= 0.1F;
				if(Player_Weapon_Recoil < 0) Player_Weapon_Recoil = 0;
				//+++++
				draw_alpha *= 6;
			}
			// Weapon 3 recovers 0.06 per frame with a fourfold kick, and centres like weapon 1 but
			// rises only 0.09 when aimed.
			if(Player_Weapon_Primary == 3)
			{
				Player_Weapon_Recoil -= 0.06F;
				if(Player_Weapon_Recoil < 0) Player_Weapon_Recoil = 0;
				//++++
				draw_alpha *= 4;
				cam_to_ceil += world_rotation.Up * Player_Weapon_Aiming * 0.09F;
				cam_to_ceil += world_rotation.Right * Player_Weapon_Aiming * -0.5F;
			}
			///--
			cam_to_ceil += world_rotation.Forward * (2.1F - (draw_alpha * Player_Weapon_Recoil));
			// Final weapon placement: 2.1 units ahead minus the kick, 0.5 to the right, and
			// lowered by the reload dip.
			cam_to_ceil += world_rotation.Right * 0.5F;
			cam_to_ceil += world_rotation.Down * rifle_move_y;
			//---
			if(Player_Weapon_Primary == 2)
			{
				// Weapons 2 and 3 also tip the muzzle by 15° and 10° per unit of recoil.
				world_rotation = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle, MathHelper.ToRadians(-Player_UpDown_Angle + Player_Weapon_Recoil * -15), 0);
			}
			if(Player_Weapon_Primary == 3)
			{
				world_rotation = Matrix.CreateFromYawPitchRoll(-Player_Facing_Angle, MathHelper.ToRadians(-Player_UpDown_Angle + Player_Weapon_Recoil * -10), 0);
			}
			///---
			GraphicsDevice.Clear(ClearOptions.DepthBuffer, background_color, 1, 0);//we need do a z clear from now on....
			//--- weapon muzzle flashing ---
			if(Player_Muzzle_Flashing > 0)
			{
				// The flash fades by 0.15 per frame, about 7 frames from full.
				Player_Muzzle_Flashing -= 0.15F;
				if(Player_Muzzle_Flashing < 0) Player_Muzzle_Flashing = 0;

				// Additive blending with depth read-only lets the flash layers brighten each other
				// without blocking each other in depth.
				GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
    			GraphicsDevice.BlendState = BlendState.Additive;
				//---
				int flash_texture = 9 + G_Random.Next(4);
				//---
				temp_matrix = world_rotation;
				temp_matrix *= Matrix.CreateRotationY(MathHelper.ToRadians(180));
				temp_matrix *= Matrix.CreateScale(0.02255F);
				temp_matrix *= Matrix.CreateTranslation(cam_to_ceil + world_rotation.Down * 0.01F);
				///---
				temp_matrix = world_rotation;
				temp_matrix *= Matrix.CreateRotationY(MathHelper.ToRadians(180));
				temp_matrix *= Matrix.CreateScale(0.06765F);
				temp_matrix *= Matrix.CreateTranslation(cam_to_ceil + world_rotation.Down * 0.01F);
				///---
				Vector3 temp_vector3 = new Vector3(0 , 0 , 0);
				// Ten stacked copies with random textures 9–12 and growing scale, drawn 0.14 below
				// the weapon. Example: i = 9 with weapon 1 gives 0.021 + 0.03 + 0.01 = 0.061.
				for(int i=0;i<10;i++)
				{
					//---
					flash_texture = 9 + G_Random.Next(4);
					//---
					temp_matrix = world_rotation;
					temp_matrix *= Matrix.CreateRotationY(MathHelper.ToRadians(180));
					temp_matrix *= Matrix.CreateScale(0.021F + i/300F + Player_Weapon_Primary/100F);
					temp_matrix *= Matrix.CreateTranslation(cam_to_ceil + world_rotation.Right * 0 + world_rotation.Down * 0.14F + temp_vector3);
					//---
					Draw_Model(9 , view_matrix, projection_matrix, temp_matrix, flash_texture, 0.62F * Player_Muzzle_Flashing);
				}
				//---
				GraphicsDevice.DepthStencilState = DepthStencilState.Default;
				GraphicsDevice.BlendState = BlendState.Opaque;
			}
			///---
			temp_matrix = world_rotation;
			// The depth buffer was cleared before the flash, so neither the flash nor the weapon
			// drawn here can be hidden by walls. The weapon is turned 180°, scaled to 0.051 and
			// moved to the offset built above.
			temp_matrix *= Matrix.CreateRotationY(MathHelper.ToRadians(180));
			temp_matrix *= Matrix.CreateScale(0.051F);
			temp_matrix *= Matrix.CreateTranslation(cam_to_ceil);
			// The weapon is hidden during the death animation. Weapon 1 has a third model whose
			// alpha follows the muzzle flash. Any value other than 1 or 2 uses models 11 and 12.
			if(Player_Death_Anim == -1) 
			{
				if(Player_Weapon_Primary == 1) 
				{
					Draw_Model(1 , view_matrix, projection_matrix, temp_matrix, 131, 1F);
					Draw_Model(2 , view_matrix, projection_matrix, temp_matrix, 132, 1F);
					Draw_Model(13 , view_matrix, projection_matrix, temp_matrix, 13, 1F * Player_Muzzle_Flashing);
				}
				else if(Player_Weapon_Primary == 2) 
				{
					Draw_Model(7 , view_matrix, projection_matrix, temp_matrix, 131, 1F);
					Draw_Model(8 , view_matrix, projection_matrix, temp_matrix, 133, 1F);
				}
				else
				{
					Draw_Model(11 , view_matrix, projection_matrix, temp_matrix, 131, 1F);
					Draw_Model(12 , view_matrix, projection_matrix, temp_matrix, 134, 1F);
				}
			}
			
			//--- player death anim effects ---
			if(Player_Death_Anim > 100)
			{
				// The dark-red fade starts once the counter passes 100, at amounts from 4 up to
				// 452 before the state change.
				Fade_Screen(Color.DarkRed , Player_Death_Anim - 100 , 1F);
			}
		}
		/// <summary>
		/// Draws every live particle as a camera-facing quad in the order held by the bubble-sort
		/// table, skipping those without an image or 384 or more map units away.
		/// </summary>
		void Draw_3D_Particles()	
		{
			Matrix projection_matrix;
			Matrix view_matrix, world_rotation;
			//---
			Vector3 cam_to_ceil = new Vector3(0, 0, 0);
			Vector2 copy_temp_v2 = new Vector2(0, 0);
			Vector3 copy_temp_v3 = new Vector3(0, 0, 0);
			//---
			projection_matrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60), GraphicsDevice.Viewport.AspectRatio, .1F, 200.0F);
			view_matrix = Matrix.CreateLookAt(G_Camera_Pos, G_Camera_Direction, new Vector3(0, 1, 0));
			// Particles reuse the matrices Draw_3D stored this frame, so they line up with the
			// world and share its aiming zoom. Draw_3D must set them before calling this.
			projection_matrix = G_Projection;
			view_matrix = G_View;

			int draw_sprite = 0;
			int draw_sprite_temp = 0;
			float draw_sprite_angle = 0;
			Random drawrandom = new Random();
			SpriteEffects draw_depth = SpriteEffects.None;
  			int drawpos_x=0, drawpos_y=0;
			int source_x = 0;
			int source_y = 0;
  			int source_width = 0;
			int source_height = 0;
			//---
			float draw_size = 0;
			///---
			Color drawcolor = Color.White;
			///---
			int particle_item = 0;
			//---
			for(int k=0;k<PARTICLE_MAX_DATA;k++)
			{	
				// -1 marks an empty slot in the sorted table.
				particle_item = G_BubbleSort_Particles.BubbleData[k].Bubble_Item_REF;
				if(particle_item != -1)
				{
					// Only positive image numbers are drawn; the image is also the texture passed
					// to Draw_Model.
					if(Particle_Data[particle_item].Image > 0) 
					{
						draw_sprite = 15;
						draw_sprite_temp = Particle_Data[particle_item].Image;
						draw_sprite_angle = 0;

						source_x = (draw_sprite_temp % 16) * 64;
						source_y = (draw_sprite_temp / 16) * 64;
						source_width = 64;
						source_height = 64;
						///---
						draw_size = Particle_Data[particle_item].Size;
						///---
						copy_temp_v2 = Particle_Data[particle_item].Coords;
						// Map X/Y become world X/Z, with Coords_Y as height, relative to the
						// player at the origin.
						cam_to_ceil = new Vector3(copy_temp_v2.X, Particle_Data[particle_item].Coords_Y, copy_temp_v2.Y) - new Vector3(Player_X, 0, Player_Y);
						//---
						if(cam_to_ceil.Length() < 384)
						{
							copy_temp_v3.X = copy_temp_v2.X;
							copy_temp_v3.Y = Particle_Data[particle_item].Coords_Y;
							copy_temp_v3.Z = copy_temp_v2.Y;
							//---------
							cam_to_ceil *= 10;
							// 10/64 converts map units to world units, so the 384 limit is 60
							// world units.
							cam_to_ceil /= 64;
							///---
							world_rotation = Matrix.Identity;
							// Billboard: laid upright by -90° minus the pitch, then turned to face
							// the camera by the negated facing angle plus 180°, scaled by the
							// particle size and placed at its offset.
							world_rotation = Matrix.CreateRotationX(MathHelper.ToRadians(-90) - Player_UpDown_Angle);
							world_rotation *= Matrix.CreateRotationY(-Player_Facing_Angle - MathHelper.ToRadians(180));
							world_rotation *= Matrix.CreateScale(draw_size);
							world_rotation *= Matrix.CreateTranslation(cam_to_ceil);
							///---
							Draw_Model(4 , view_matrix, projection_matrix, world_rotation, draw_sprite_temp, Particle_Data[particle_item].AlphaValue);
						}
					}
				}
			}
		}
    }
}
