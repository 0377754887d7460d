/*
 * Spawns, steers and animates the alien enemies, which all live in the fixed-size Baddie_Data slot
 * array that every method here indexes. Create_Baddies allocates that array and so must run before
 * any other method. The Create_A_Baddie overloads reset one slot and give it its own skinned-model
 * animation player. Each frame Update_Baddies recounts the live aliens and, for slots near the
 * player, calls a behaviour method chosen by the slot's Image value, then steps that slot's
 * animation clock. The behaviour methods copy a slot's fields into locals, steer and move the
 * alien against the map, apply death when Health drops below zero, and write the locals back at
 * the end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;

using SkinnedModel;

namespace Blaster
{
    public partial class Game1 : Game
    {
        /// <summary>
        /// Takes the starting health from Get_Baddie_Starting_Health for the given type and leaves
        /// the choice of slot to the next overload.
        /// </summary>
        private int Create_A_Baddie(int Baddie_Type, Vector2 Coords)
        {
            return Create_A_Baddie(Baddie_Type, Coords, Get_Baddie_Starting_Health(Baddie_Type));
        }
        /// <summary>
        /// Gets the slot from Find_Baddie_Space and delegates, so the value returned is that slot
        /// index.
        /// </summary>
        private int Create_A_Baddie(int Baddie_Type, Vector2 Coords, float Health)
        {
            int Free_Space = Find_Baddie_Space();
            return Create_A_Baddie(Free_Space, Baddie_Type, Coords, Health);
        }
        /// <summary>
        /// Resets the walk frame, facing, health, position, AI mode and animation fields of slot
        /// Free_Space and returns Free_Space unchanged. RotationAngleDegrees and the override
        /// fields keep whatever the slot held before.
        /// </summary>
        private int Create_A_Baddie(int Free_Space, int Baddie_Type, Vector2 Coords, float Health)
        {
            Baddie_Data[Free_Space].IsAlive = true;

            Baddie_Data[Free_Space].Image = Baddie_Type;
            // A type of zero or below is still stored in Image, but the slot is marked dead. The
            // local type becomes 1 only so that the model lookup below still finds an entry.
            // Update_Baddies skips Image values below 1, so such a slot is never updated.
            if (Baddie_Type <= 0)
            {
                Baddie_Data[Free_Space].IsAlive = false;
                Baddie_Type = 1;            // Invalid one found, fall back to default 
            }

            // The clock starts at frame 0 on a looping walk range, although Update_Baddies
            // rebuilds Anim_End for each type every frame.
            Baddie_Data[Free_Space].Frame_Walk_Anim = 0;
            Baddie_Data[Free_Space].Face_Direction = 1;
            Baddie_Data[Free_Space].Health = Health;
            Baddie_Data[Free_Space].Coords = Coords;
            Baddie_Data[Free_Space].AI_Mode = 0;
            Baddie_Data[Free_Space].Anim_Current = 0;
            Baddie_Data[Free_Space].Anim_Start = 0;
            Baddie_Data[Free_Space].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
            Baddie_Data[Free_Space].Anim_Looping = true;

            // The model index is 60 plus the type, so type 3 reads G_Models[63]. If that model's
            // Tag is not SkinningData, the as cast yields null.
            SkinningData tmpAlienSkinData = G_Models[60 + Baddie_Type].Tag as SkinningData;
            // Each slot gets its own AnimationPlayer, so aliens of the same type animate
            // independently; Update_Baddies drives it from Anim_Current.
            Baddie_Data[Free_Space].Anim_Player = new AnimationPlayer(tmpAlienSkinData);
            // The clip is looked up by the name "Take 001" and started at once, so the model must
            // carry a clip under that name.
            AnimationClip tmpAlienClip = tmpAlienSkinData.AnimationClips["Take 001"];
            Baddie_Data[Free_Space].Anim_Player.StartClip(tmpAlienClip);
            return Free_Space;
        }
        /// <summary>
        /// Allocates both slot arrays and fills every Baddie_Data entry with a fresh Class_Baddies
        /// of Image 1 at a random position with a random facing.
        /// </summary>
        private void Create_Baddies()
        {
            // Both arrays hold BADDIE_MAX_DATA slots, and every loop over Baddie_Data uses the same
            // bound.
            Baddie_Data = new Class_Baddies[BADDIE_MAX_DATA];


            Baddie_Raw_Data = new long[BADDIE_MAX_DATA];


            Random oRandom = new Random();

            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                Baddie_Data[i] = new Class_Baddies();
                Baddie_Data[i].Image = 1;
                // The upper bound of Next is exclusive, so X falls in 80..4999 and Y in 80..699.
                Baddie_Data[i].Coords = new Vector2(oRandom.Next(80, 5000), oRandom.Next(80, 700));
                // Next(100) yields 0..99 and the test passes for 51 of those 100 values, so -1 is
                // picked slightly more than half the time.
                if (oRandom.Next(100) <= 50)
                {
                    Baddie_Data[i].Face_Direction = -1;
                }
                else
                {
                    Baddie_Data[i].Face_Direction = 1;
                }

            }
        }

        private void Update_Baddies()
        {
            // The countdown runs down once per frame and restarts at G_Radar_PingCountdown_MAX
            // after passing below zero.
            G_Radar_PingCountdown--;
            if (G_Radar_PingCountdown < 0)
            {
                G_Radar_PingCountdown = G_Radar_PingCountdown_MAX;
            }

            // At this point G_Baddies_Count still holds last frame's tally and
            // G_Baddies_Count_Previous holds the tally before that. The HUD flag is therefore set
            // one frame after the count changes, and the two lines below then shift the tallies
            // along.
            if (G_Baddies_Count != G_Baddies_Count_Previous)
            {
                G_HUD_Baddie_Counter_Shaker = 1;
            }

            G_Baddies_Count_Previous = G_Baddies_Count;
            G_Baddies_Count = 0;

            // tmpInt caches Image before the behaviour call. A slot whose Image is cleared to 0
            // inside Update_Baddies_Alien_2 therefore still gets this frame's animation step
            // below.
            int tmpInt = 0;
            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                tmpInt = Baddie_Data[i].Image;

                // An Image below 1 marks an empty slot, which is neither counted nor updated.
                if (tmpInt >= 1)
                {
                     // Dead aliens keep their slot and keep animating their death range, but only
                     // living ones are counted.
                     if (Baddie_Data[i].IsAlive == true)
                        G_Baddies_Count++; 


                    /* Needs smaller screen distance for this to be usefull */
                    if (Baddie_Data[i].Coords.X - Player_X > -1024 & Baddie_Data[i].Coords.X - Player_X < 1024)
                        if (Baddie_Data[i].Coords.Y - Player_Y > -832 & Baddie_Data[i].Coords.Y - Player_Y < 832)
                        {

                      
                        // Images below 10 and Image 20 have their own update methods. Only aliens inside
                        // the 1024 by 832 box around the player reach this point. Aliens outside
                        // it are neither moved nor animated, but are still counted above.
                        if (tmpInt < 10) Update_Baddies_Alien_2(i);
                        // Images 10 to 19 and above 20 get no behaviour call, but they are still
                        // animated below.
                        if (tmpInt == 20) Update_Baddies_Alien_20(i);
                      

                        // Anim_End is rebuilt from scratch each frame. It defaults to the walk
                        // end, and types 3, 5 and 8 override it.
                        Baddie_Data[i].Anim_Start = 0;
                        Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 1) Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 2) Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 3) Baddie_Data[i].Anim_End = 150f;
                        if (tmpInt == 4) Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 5) Baddie_Data[i].Anim_End = 80f;
                        if (tmpInt == 6) Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 7) Baddie_Data[i].Anim_End = MAX_PLAYER_ANIM_WALK_FRAME;
                        if (tmpInt == 8) Baddie_Data[i].Anim_End = 50f;

                        // A dead alien gets a one-shot range that ends at a per-type frame, or at
                        // 31 for types without an entry such as 9 and 20. Anim_Looping goes false
                        // so the clock stops there instead of wrapping.
                        if (Baddie_Data[i].IsAlive == false)
                        {
                            Baddie_Data[i].Anim_End = (31f);
                            if (tmpInt == 1) Baddie_Data[i].Anim_End = 33f;
                            if (tmpInt == 2) Baddie_Data[i].Anim_End = 31f;
                            if (tmpInt == 3) Baddie_Data[i].Anim_End = 250f;
                            if (tmpInt == 4) Baddie_Data[i].Anim_End = 49f;
                            if (tmpInt == 5) Baddie_Data[i].Anim_End = 44f;
                            if (tmpInt == 6) Baddie_Data[i].Anim_End = 31f;
                            if (tmpInt == 7) Baddie_Data[i].Anim_End = 100f;
                            if (tmpInt == 8) Baddie_Data[i].Anim_End = 100f;

                            Baddie_Data[i].Anim_Looping = false;
                        }
                        // Animation time in milliseconds is Anim_Current / 60 * 2.5 *
                        // 1000. It is split into whole seconds and a 0-999 remainder, so 2750 ms
                        // becomes 2 s and 750 ms.
                        int Anim_Time_Ms = (int)(Baddie_Data[i].Anim_Current / 60f * 2.5f * 1000f);

                        // The TimeSpan constructor takes days, hours, minutes, seconds and
                        // milliseconds, hence the split into whole seconds and the remainder.
                        TimeSpan Anim_Time = new TimeSpan(0, 0, 0, Anim_Time_Ms / 1000, Anim_Time_Ms % 1000);
                        // The span is rebuilt from Anim_Current every frame instead of being
                        // accumulated, so the pose always follows the slot's own clock.
                        Baddie_Data[i].Anim_Player.Update(Anim_Time, false, Matrix.Identity);
                        // The clock moves half a frame per update, so the 50-frame range of type 8
                        // takes 100 updates.
                        Baddie_Data[i].Anim_Current += 0.5f;
                        // Looping ranges jump back to Anim_Start, and one-shot ranges clamp at
                        // Anim_End. A dead type 1 alien therefore stops at 33, which the formula
                        // above maps to 1375 ms, and holds that pose.
                        if (Baddie_Data[i].Anim_Current >= Baddie_Data[i].Anim_End)
                        {
                            if (Baddie_Data[i].Anim_Looping == true)
                            {
                                Baddie_Data[i].Anim_Current = Baddie_Data[i].Anim_Start;
                            }
                            else
                            {
                                Baddie_Data[i].Anim_Current = Baddie_Data[i].Anim_End;
                            }
                        }
                       }
                }
            }
        }
        /// <summary>
        /// Scans linearly for the nearest other slot whose Image is 1 within 48 units of slot
        /// REF_ID and returns -1 when none is that close. IsAlive is not tested, so dead type 1
        /// slots also qualify.
        /// </summary>
        private int Get_ID_ToClosest_Alien_1(int REF_ID)
        {
            int IDClosest = -1;
            // Starting the best distance at 48 turns it into a search radius, so only slots at 48
            // or closer can win.
            float ClosestLength = 48;
            float Distance = 0;

            Vector2 tmpCoords = Baddie_Data[REF_ID].Coords;

            for (int i = 0; i < BADDIE_MAX_DATA; i++)
            {
                if ((Baddie_Data[i].Image == 1) & !(REF_ID == i))
                {
                    Distance = (Baddie_Data[i].Coords - tmpCoords).Length();
                    // With the <= test, a later slot at exactly the same distance replaces an
                    // earlier one, so ties go to the higher index. For example, slots 4 and 9 both
                    // 30 away return 9.
                    if (Distance <= ClosestLength)
                    {
                        ClosestLength = Distance;
                        IDClosest = i;
                    }
                }
            }
            return IDClosest;
        }
        /// <summary>
        /// Steers a single alien. Dead ones return without touching the slot. Living ones head for
        /// the player only while at least 576 units away, and all changes are written back at the
        /// end.
        /// </summary>
        private void Update_Baddies_Alien_1(int counter)
        {
            int Baddie_Type = 1;
            Baddie_Type = Baddie_Data[counter].Image;
            Vector2 tmpNewCoords = Baddie_Data[counter].Coords;
            Vector2 OldCoords = tmpNewCoords;
            int tmpFaceDirection = Baddie_Data[counter].Face_Direction;

            // Type 2 moves 1.8 units per frame, and any other Image moves 1.1.
            float tmpSpeed = 1.1f;
            if (Baddie_Type == 2) tmpSpeed = 1.8f;

            float tmpRotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 P = new Vector2(0, 0);
            Vector2 tmpFacing = new Vector2(0, 0);
            Vector2 tmpBaddiePlayer_Dist = new Vector2(0, 0);
            Vector2 tmpDistToClosestWall = new Vector2(0, 0);
            Vector2 tmpDistToClosestSoldier = new Vector2(0, 0);
            Vector2 tmpDistToClosestBaddie = new Vector2(0, 0);
            Vector2 tmpFinalNavAdjustments = new Vector2(0, 0);
            Vector2 tmpFacingUnitVector = new Vector2(0, 0);
            tmpBaddiePlayer_Dist = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // The early return comes before Radar_SetData, so dead aliens never reach the radar
            // and the death effects further down cannot repeat.
            if (Baddie_Data[counter].IsAlive == false)
            {
                return;
            }

            Radar_SetData(tmpBaddiePlayer_Dist);

            // Steering runs only when the player is 576 or more away. Nearer than that, P stays
            // zero and nothing moves, and the stuck branch below adds 4 degrees every frame.
            if (!(tmpBaddiePlayer_Dist.Length() < 576))
            {
                int tmpClosestSoldierID;
                tmpClosestSoldierID = Get_ID_ToClosest_Soldier_1(counter, 256);
                if (tmpClosestSoldierID != -1)
                {
                    // Found a Solider
                }
                int tmpBaddieID;
                tmpBaddieID = Get_ID_ToClosest_Enemy_1(counter, 256);
                if (tmpBaddieID != -1)
                {
                    // Hey, we found a live alien
                    tmpDistToClosestBaddie = Baddie_Data[tmpBaddieID].Coords - Baddie_Data[counter].Coords;
                }

                tmpDistToClosestWall = Get_Distance_ToClosest_Wall(counter);

                // The nav vector weights the direction to the player by 5 and pushes away from the
                // nearest alien within 256 with weight 2. With the player due +X and a neighbour
                // due +Y it is (5, -2). The zero-length checks keep Vector2.Normalize from being
                // given a zero vector.
                if (tmpBaddiePlayer_Dist.Length() != 0)
                {
                    tmpFinalNavAdjustments = Vector2.Normalize(tmpBaddiePlayer_Dist) * 5;
                }
                if (tmpDistToClosestBaddie.Length() != 0)
                {
                    tmpFinalNavAdjustments += Vector2.Normalize(tmpDistToClosestBaddie) * -2;
                }
                if (tmpDistToClosestSoldier.Length() != 0)
                {
                }

                if (tmpDistToClosestWall.Length() != 0)
                {
                }

                // If the terms cancel, the unit vector stays (0,0), and both facing components
                // below become 0.
                if (tmpFinalNavAdjustments.Length() != 0)
                {
                    tmpFacingUnitVector = Vector2.Normalize(tmpFinalNavAdjustments);
                }

                // tmpFacing expresses the target direction in the alien's own frame. Y is the dot
                // product with the heading (sin a, -cos a) and is positive when the target lies
                // ahead. X is minus the dot product with the side axis (cos a, sin a).
                tmpFacing.X = -tmpFacingUnitVector.X * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.X += -tmpFacingUnitVector.Y * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                tmpFacing.Y = -tmpFacingUnitVector.Y * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.Y -= -tmpFacingUnitVector.X * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                // A zero Y would divide by zero below, so it is forced to 1. This treats a target
                // exactly to the side, or a zero nav vector, as being ahead.
                if (tmpFacing.Y == 0)
                {
                    tmpFacing.Y = 1;
                }

                // Worked case: heading angle 0 faces (0,-1). A target at (1,0) gives X = -1 and Y
                // = 1 after the fix-up, so the adjustment is -10, clamped to -6, and the angle
                // grows by 6 degrees toward +X.
                if (tmpFacing.Y > 0)
                {
                    // *10 because we really need to turn the alien here! Not enough adjustment means not going to face the right way.
                    float tmpDegreesAdjust = tmpFacing.X * 10 / tmpFacing.Y;
                    if (tmpDegreesAdjust < -6) tmpDegreesAdjust = -6;
                    if (tmpDegreesAdjust > 6) tmpDegreesAdjust = 6;
                    tmpRotationAngleDegrees -= tmpDegreesAdjust;
                }
                else
                {
                    // A target behind the alien gets a fixed 4-degree turn in the same direction
                    // every frame until it comes ahead.
                    tmpRotationAngleDegrees += 4;
                }

                // Angle 0 points to -Y and angle 90 points to +X, and the unit heading is scaled
                // by the speed.
                P.X = (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P.Y = -(float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P *= tmpSpeed;

                // The axes are moved and tested one at a time, so a wall blocks only the component
                // that runs into it and the alien can slide along it.
                tmpNewCoords.X = tmpNewCoords.X + (P.X);
                // A blocked X step is undone, and the angle is nudged by +2 when P.Y is negative
                // and by -2 otherwise.
                if (Check_Map_Collision_RadiusArea(tmpNewCoords, 64) != 0)
                {
                    tmpNewCoords.X = OldCoords.X;
                    if (P.Y < 0)
                    {
                        tmpRotationAngleDegrees += 2;
                    }
                    else
                    {
                        tmpRotationAngleDegrees -= 2;
                    }
                }

                // The Y step is tested from the position that already includes any X step that was
                // kept.
                tmpNewCoords.Y = tmpNewCoords.Y + (P.Y);
                if (Check_Map_Collision_RadiusArea(tmpNewCoords, 64) != 0)
                {
                    tmpNewCoords.Y = OldCoords.Y;
                    // The second 2-degree nudge applies only when the X step was kept, and it
                    // turns by the sign of P.X.
                    if (tmpNewCoords.X != OldCoords.X)
                    {
                        // if Neither worked, call in the cavalry

                        if (P.X < 0)
                        {
                            tmpRotationAngleDegrees -= 2;
                        }
                        else
                        {
                            tmpRotationAngleDegrees += 2;
                        }
                    }
                }
            }
            // Exact equality catches frames with no movement at all, including every frame inside
            // the 576 range where P is zero. The turn is -5 when either component of P is negative
            // and +4 otherwise, so a zero P always gives +4.
            if (tmpNewCoords == OldCoords)
            {
                // This is a Stuck hack Fix

                if ((P.X < 0) | (P.Y < 0))       // Left turn
                {
                    tmpRotationAngleDegrees -= 5;
                }
                else
                {
                    tmpRotationAngleDegrees += 4;
                }
            }

            // tmpSpeed is a nonzero constant here, so the walk frame advances 0.5 on every call
            // and wraps to 0 at MAX_PLAYER_ANIM_WALK_FRAME.
            if (tmpSpeed != 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0;
            }

            // The test is strictly below zero, so an alien at exactly 0 health stays alive.
            if (Baddie_Data[counter].Health < 0)
            {
                Baddie_Data[counter].IsAlive = false;
                Create_A_Particle_Baddie_Split_1(counter);
                GameAudio.Play(Audio.BADDIE_DEATH_1);
            }

            // Receives the moved position before it is stored in the slot.
            Check_Player_Collision(tmpNewCoords, 48, 0.5f);
            Baddie_Data[counter].Image = Baddie_Type;
            Baddie_Data[counter].Coords = tmpNewCoords;
            Baddie_Data[counter].Face_Direction = tmpFaceDirection;
            Baddie_Data[counter].RotationAngleDegrees = tmpRotationAngleDegrees;
        }
        /// <summary>
        /// The main alien behaviour, dispatched for Image values below 10.
        /// </summary>
        private void Update_Baddies_Alien_2(int counter)
        {
            int Baddie_Type = 1;
            Baddie_Type = Baddie_Data[counter].Image;
            Vector2 tmpNewCoords = Baddie_Data[counter].Coords;
            Vector2 OldCoords = tmpNewCoords;
            int tmpFaceDirection = Baddie_Data[counter].Face_Direction;

            float tmpSpeed = 1.1f;
            // Per-type base speeds; type 9 keeps the default of 1.1.
            if (Baddie_Type == 1) tmpSpeed = 0.6f;
            if (Baddie_Type == 2) tmpSpeed = 1.1f;
            if (Baddie_Type == 3) tmpSpeed = 0.4f;
            if (Baddie_Type == 4) tmpSpeed = 0.7f;
            if (Baddie_Type == 5) tmpSpeed = 0.3f;
            if (Baddie_Type == 6) tmpSpeed = 0.8f;
            if (Baddie_Type == 7) tmpSpeed = 1.0f;
            if (Baddie_Type == 8) tmpSpeed = 1.3f;

            // Everything is scaled by 1.33, so type 3 moves 0.532 units per frame and type 8 about
            // 1.729.
            tmpSpeed = tmpSpeed * 1.33f;

            float tmpRotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 P = new Vector2(0, 0);
            Vector2 tmpFacing = new Vector2(0, 0);
            Vector2 tmpBaddiePlayer_Dist = new Vector2(0, 0);
            Vector2 tmpDistToClosestWall = new Vector2(0, 0);
            Vector2 tmpDistToClosestSoldier = new Vector2(0, 0);
            Vector2 tmpDistToClosestBaddie = new Vector2(0, 0);
            Vector2 tmpFinalNavAdjustments = new Vector2(0, 0);
            Vector2 tmpFacingUnitVector = new Vector2(0, 0);
            tmpBaddiePlayer_Dist = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // A dead alien keeps its slot while the player is within 384 units, so its death range
            // keeps playing. Once the player is farther away, Image is set to 0 and Update_Baddies
            // skips the slot from then on.
            if (Baddie_Data[counter].IsAlive == false)
            {
                if (tmpBaddiePlayer_Dist.Length() > 384)
                {
                    Baddie_Data[counter].Image = 0;
                }
            }
            else
            {
                // Only living aliens report their offset to the player to the radar.
                Radar_SetData(tmpBaddiePlayer_Dist);


                // This is the sight radius in world units. An alien 500 away from the player moves
                // only in gestation mode.
                float MaxPlayerSeenDistance = 384;
                if (G_Game_Mode == GAME_MODE_GESTATION) MaxPlayerSeenDistance = 960;        // Greater vision radius for playing in editor


                // Steering happens only when the player is within the sight distance. Outside it,
                // the alien does not move this frame.
                if (tmpBaddiePlayer_Dist.Length() < MaxPlayerSeenDistance)
                {
                    // While an override is running, its direction replaces the player offset in
                    // the nav sum below, so the alien wanders instead of chasing.
                    if (Baddie_Data[counter].Override_Countdown > 0)
                    {
                        Baddie_Data[counter].Override_Countdown--;
                        tmpBaddiePlayer_Dist = Baddie_Data[counter].Override_Direction;
                        // The countdown is tested after the decrement. On the frame it runs out, a
                        // 10% roll (100 of 1000) chains a new 20 to 49 frame override. Next(-100,
                        // 100) yields -100..99, so each direction component lands in -10.0..9.9.
                        if (Baddie_Data[counter].Override_Countdown <= 0 & G_Random.Next(1000) < 100)
                        {
                            Baddie_Data[counter].Override_Countdown = 20 + G_Random.Next(30);
                            Baddie_Data[counter].Override_Direction.X = G_Random.Next(-100, 100) / 10.0f;
                            Baddie_Data[counter].Override_Direction.Y = G_Random.Next(-100, 100) / 10.0f;
                        }
                    }

                    int tmpBaddieID;
                    // Only a neighbour within 64 units counts here, against 256 in the other
                    // steering methods.
                    tmpBaddieID = Get_ID_ToClosest_Enemy_1(counter, 64);
                    if (tmpBaddieID != -1)
                    {
                        // Hey, we found a live alien
                        tmpDistToClosestBaddie = Baddie_Data[tmpBaddieID].Coords - Baddie_Data[counter].Coords;
                    }
                    // Neither term is normalized, so the weights scale with distance. A player
                    // offset of (100,0) and a neighbour at (0,30) give (1000,-240). An override of
                    // (5,0) against the same neighbour gives (50,-240), and the push away
                    // dominates.
                    tmpFinalNavAdjustments = tmpBaddiePlayer_Dist * 10 - tmpDistToClosestBaddie * 8;

                    if (tmpFinalNavAdjustments.Length() != 0)
                    {
                        tmpFacingUnitVector = Vector2.Normalize(tmpFinalNavAdjustments);
                    }

                    // This is the same frame transform as in Update_Baddies_Alien_1: Y is positive
                    // when the target lies ahead of the heading, and X gives the side.
                    tmpFacing.X = -tmpFacingUnitVector.X * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                    tmpFacing.X += -tmpFacingUnitVector.Y * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                    tmpFacing.Y = -tmpFacingUnitVector.Y * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                    tmpFacing.Y -= -tmpFacingUnitVector.X * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                    if (tmpFacing.Y == 0)
                    {
                        tmpFacing.Y = 1;
                    }

                    if (tmpFacing.Y > 0)
                    {
                        // *10 because we really need to turn the alien here! Not enough adjustment means not going to face the right way.
                        float tmpDegreesAdjust = tmpFacing.X * 10 / tmpFacing.Y;
                        // Turns are capped at 15 degrees per frame here, against 6 in the other
                        // steering methods.
                        if (tmpDegreesAdjust < -15) tmpDegreesAdjust = -15;
                        if (tmpDegreesAdjust > 15) tmpDegreesAdjust = 15;
                        tmpRotationAngleDegrees -= tmpDegreesAdjust;

                        // A turn of 6 degrees or more quarters the speed, so a type 2 alien drops
                        // from 1.463 to about 0.366 while turning sharply.
                        if (!(tmpDegreesAdjust > -6 & tmpDegreesAdjust < 6))
                        {
                            tmpSpeed = tmpSpeed * 0.25f;
                        }
                    }
                    else
                    {
                        // When the target is behind, the alien turns a fixed 4 degrees and moves
                        // at a third of its speed.
                        tmpRotationAngleDegrees += 4;
                        tmpSpeed = tmpSpeed * 0.33f;
                    }

                    P.X = (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));
                    P.Y = -(float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                    P *= tmpSpeed;

                    // Collision here uses 256, and a blocked axis is simply reverted without the
                    // angle nudges used elsewhere.
                    tmpNewCoords.X = tmpNewCoords.X + (P.X);
                    if (Check_Map_Collision_RadiusArea(tmpNewCoords, 256) != 0)
                    {
                        tmpNewCoords.X = OldCoords.X;
                    }

                    tmpNewCoords.Y = tmpNewCoords.Y + (P.Y);
                    if (Check_Map_Collision_RadiusArea(tmpNewCoords, 256) != 0)
                    {
                        tmpNewCoords.Y = OldCoords.Y;
                    }
                }

                // Moving less than 0.02 counts as stuck. This includes every frame the player is
                // out of sight. A new override of 30-119 frames is armed, or a running one is halved
                // and reduced by one, so 40 becomes 19.
                if ((tmpNewCoords - OldCoords).Length() < 0.02f)
                {
                    // Could be stuck

                    if (Baddie_Data[counter].Override_Countdown <= 0)
                    {
                        Baddie_Data[counter].Override_Countdown = 30 + G_Random.Next(90);
                        Baddie_Data[counter].Override_Direction.X = G_Random.Next(-100, 100) / 10.0f;
                        Baddie_Data[counter].Override_Direction.Y = G_Random.Next(-100, 100) / 10.0f;
                    }
                    else
                    {
                        Baddie_Data[counter].Override_Countdown /= 2f;
                        Baddie_Data[counter].Override_Countdown--;
                    }
                }

                else
                {

                    // Anim_Current still holds its value from before this frame's animation step,
                    // because Update_Baddies steps the clock after this method returns. At 0.5 per
                    // step both 1.0 and 1.5 truncate to 1, so the sound roll can happen on two
                    // frames in a row.
                    int tmpAnimFrame = (int)Baddie_Data[counter].Anim_Current;

                    // Only run if NOT end of game and alien is nearby
                    if (!(Player_EndOfLevel_Anim == -1) & (tmpBaddiePlayer_Dist.Length() < 20 * 6))
                    {
                        // Only types 1 and 7 have frame sounds. Each plays on frames 1 and 8 after
                        // an 80% roll (800 of 1000), only in frames where the alien moved at least
                        // 0.02, and only while the player is under 120 units away.
                        if (Baddie_Type == 1)
                        {
                            if (G_Random.Next(1000) < 800)
                            {
                                if (tmpAnimFrame == 1) GameAudio.Play(Audio.BADDIE_1_FRAME_1);

                                if (tmpAnimFrame == 8) GameAudio.Play(Audio.BADDIE_1_FRAME_8);
                            }

                        }
                        if (Baddie_Type == 7)
                        {
                            if (G_Random.Next(1000) < 800)
                            {
                                if (tmpAnimFrame == 1) GameAudio.Play(Audio.BADDIE_7_FRAME_1);

                                if (tmpAnimFrame == 8) GameAudio.Play(Audio.BADDIE_7_FRAME_8);
                            }

                        }
                    }



                }
                // Death is handled inside the living branch, so it fires once, and the dead branch
                // above takes over on later frames. Type 9 dies without a sound.
                if (Baddie_Data[counter].Health < 0)
                {
                    Baddie_Data[counter].IsAlive = false;
                    Create_A_Particle_Baddie_Split_1(counter);
                    if (Baddie_Type == 1) GameAudio.Play(Audio.BADDIE_DEATH_1);
                    if (Baddie_Type == 2) GameAudio.Play(Audio.BADDIE_DEATH_2);
                    if (Baddie_Type == 3) GameAudio.Play(Audio.BADDIE_DEATH_3);
                    if (Baddie_Type == 4) GameAudio.Play(Audio.BADDIE_DEATH_4);
                    if (Baddie_Type == 5) GameAudio.Play(Audio.BADDIE_DEATH_5);
                    if (Baddie_Type == 6) GameAudio.Play(Audio.BADDIE_DEATH_6);
                    if (Baddie_Type == 7) GameAudio.Play(Audio.BADDIE_DEATH_7);
                    if (Baddie_Type == 8) GameAudio.Play(Audio.BADDIE_DEATH_8);

                    // In GAME_MODE_GESTATION, each kill adds 180 to G_GestationMode_Countdown.
                    if (G_Game_Mode == GAME_MODE_GESTATION)
                    {
                        G_GestationMode_Countdown = G_GestationMode_Countdown + 180;
                    }
                }

                // Receives the moved position before write-back, with 40 where
                // Update_Baddies_Alien_1 passes 48.
                Check_Player_Collision(tmpNewCoords, 40, 0.5f);
                // Image is written back with the value read at the top, so the slot's type does
                // not change here.
                Baddie_Data[counter].Image = Baddie_Type;
                Baddie_Data[counter].Coords = tmpNewCoords;
                Baddie_Data[counter].Face_Direction = tmpFaceDirection;
                Baddie_Data[counter].RotationAngleDegrees = tmpRotationAngleDegrees;
            }
        }
        /// <summary>
        /// Dispatched when Image equals 20. It crawls at 0.1 units per frame.
        /// </summary>
        private void Update_Baddies_Alien_20(int counter)
        {
            // Follows Update_Baddies_Alien_1 step for step. It differs in speed, wraps the walk
            // frame at 150, and makes no Check_Player_Collision call.
            int Baddie_Type = 20;
            Baddie_Type = Baddie_Data[counter].Image;
            Vector2 tmpNewCoords = Baddie_Data[counter].Coords;
            Vector2 OldCoords = tmpNewCoords;
            int tmpFaceDirection = Baddie_Data[counter].Face_Direction;
            float tmpSpeed = 0.1f;
            float tmpRotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 P = new Vector2(0, 0);
            Vector2 tmpFacing = new Vector2(0, 0);
            Vector2 tmpBaddiePlayer_Dist = new Vector2(0, 0);
            Vector2 tmpDistToClosestWall = new Vector2(0, 0);
            Vector2 tmpDistToClosestSoldier = new Vector2(0, 0);
            Vector2 tmpDistToClosestBaddie = new Vector2(0, 0);
            Vector2 tmpFinalNavAdjustments = new Vector2(0, 0);
            Vector2 tmpFacingUnitVector = new Vector2(0, 0);
            tmpBaddiePlayer_Dist = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // Dead aliens return before the radar call. Nothing here clears Image, so a dead alien
            // of this type stays in its slot.
            if (Baddie_Data[counter].IsAlive == false)
            {
                return;
            }

            Radar_SetData(tmpBaddiePlayer_Dist);

            // Steers only when 576 or more units from the player. Nearer than that, the stuck
            // branch below turns it 4 degrees per frame.
            if (!(tmpBaddiePlayer_Dist.Length() < 576))
            {
                int tmpClosestSoldierID;
                tmpClosestSoldierID = Get_ID_ToClosest_Soldier_1(counter, 256);
                if (tmpClosestSoldierID != -1)
                {
                    // Found a Solider
                }
                int tmpBaddieID;
                tmpBaddieID = Get_ID_ToClosest_Enemy_1(counter, 256);
                if (tmpBaddieID != -1)
                {
                    // Hey, we found a live alien
                    tmpDistToClosestBaddie = Baddie_Data[tmpBaddieID].Coords - Baddie_Data[counter].Coords;
                }

                tmpDistToClosestWall = Get_Distance_ToClosest_Wall(counter);

                if (tmpBaddiePlayer_Dist.Length() != 0)
                {
                    tmpFinalNavAdjustments = Vector2.Normalize(tmpBaddiePlayer_Dist) * 5;
                }
                if (tmpDistToClosestBaddie.Length() != 0)
                {
                    tmpFinalNavAdjustments += Vector2.Normalize(tmpDistToClosestBaddie) * -2;
                }
                if (tmpDistToClosestSoldier.Length() != 0)
                {

                }

                if (tmpDistToClosestWall.Length() != 0)
                {

                }

                if (tmpFinalNavAdjustments.Length() != 0)
                {
                    tmpFacingUnitVector = Vector2.Normalize(tmpFinalNavAdjustments);
                }

                tmpFacing.X = -tmpFacingUnitVector.X * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.X += -tmpFacingUnitVector.Y * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                tmpFacing.Y = -tmpFacingUnitVector.Y * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.Y -= -tmpFacingUnitVector.X * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                if (tmpFacing.Y == 0)
                {
                    tmpFacing.Y = 1;
                }

                if (tmpFacing.Y > 0)
                {
                    // *10 because we really need to turn the alien here! Not enough adjustment means not going to face the right way.
                    float tmpDegreesAdjust = tmpFacing.X * 10 / tmpFacing.Y;
                    if (tmpDegreesAdjust < -6) tmpDegreesAdjust = -6;
                    if (tmpDegreesAdjust > 6) tmpDegreesAdjust = 6;
                    tmpRotationAngleDegrees -= tmpDegreesAdjust;
                }
                else
                {
                    tmpRotationAngleDegrees += 4;
                }

                P.X = (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P.Y = -(float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P *= tmpSpeed;

                // A blocked axis is reverted and the angle is nudged 2 degrees, as in
                // Update_Baddies_Alien_1.
                tmpNewCoords.X = tmpNewCoords.X + (P.X);
                if (Check_Map_Collision_RadiusArea(tmpNewCoords, 64) != 0)
                {
                    tmpNewCoords.X = OldCoords.X;
                    if (P.Y < 0)
                    {
                        tmpRotationAngleDegrees += 2;
                    }
                    else
                    {
                        tmpRotationAngleDegrees -= 2;
                    }
                }

                tmpNewCoords.Y = tmpNewCoords.Y + (P.Y);
                if (Check_Map_Collision_RadiusArea(tmpNewCoords, 64) != 0)
                {
                    tmpNewCoords.Y = OldCoords.Y;
                    if (tmpNewCoords.X != OldCoords.X)
                    {
                        // if Neither worked, call in the cavalry

                        if (P.X < 0)
                        {
                            tmpRotationAngleDegrees -= 2;
                        }
                        else
                        {
                            tmpRotationAngleDegrees += 2;
                        }
                    }
                }
            }
            if (tmpNewCoords == OldCoords)
            {
                // This is a Stuck hack Fix

                if ((P.X < 0) | (P.Y < 0))       // Left turn
                {
                    tmpRotationAngleDegrees -= 5;
                }
                else
                {
                    tmpRotationAngleDegrees += 4;
                }
            }

            if (tmpSpeed != 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                // The walk frame wraps at 150, so a full cycle takes 300 calls.
                if (Baddie_Data[counter].Frame_Walk_Anim >= 150) Baddie_Data[counter].Frame_Walk_Anim = 0;
            }

            // Strictly negative health kills the alien once and plays the type 1 death sound.
            if (Baddie_Data[counter].Health < 0)
            {
                Baddie_Data[counter].IsAlive = false;
                Create_A_Particle_Baddie_Split_1(counter);
                GameAudio.Play(Audio.BADDIE_DEATH_1);
            }

            Baddie_Data[counter].Image = Baddie_Type;
            Baddie_Data[counter].Coords = tmpNewCoords;
            Baddie_Data[counter].Face_Direction = tmpFaceDirection;
            Baddie_Data[counter].RotationAngleDegrees = tmpRotationAngleDegrees;
        }
        /// <summary>
        /// A steering variant that works only while the player is within 576 units. It mixes
        /// player, neighbour, soldier and wall terms and turns at a fixed rate. It ends a dead
        /// alien by clearing its Image rather than its IsAlive flag.
        /// </summary>
        private void Update_Baddies_Alien_3(int counter)
        {
            // Baddie_Type is fixed at 3, so the write-back stores Image 3 whatever the slot held
            // before, unless health dropped below zero.
            int Baddie_Type = 3;
            Vector2 tmpNewCoords = Baddie_Data[counter].Coords;
            Vector2 OldCoords = tmpNewCoords;
            int tmpFaceDirection = Baddie_Data[counter].Face_Direction;

            float tmpSpeed = 1.0f;
            float tmpTurnSpeed = 4.0f;

            float tmpRotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 P = new Vector2(0, 0);
            Vector2 tmpFacing = new Vector2(0, 0);
            Vector2 tmpBaddiePlayer_Dist = new Vector2(0, 0);
            Vector2 tmpDistToClosestWall = new Vector2(0, 0);
            Vector2 tmpDistToClosestSoldier = new Vector2(0, 0);
            Vector2 tmpDistToClosestBaddie = new Vector2(0, 0);
            Vector2 tmpFinalNavAdjustments = new Vector2(0, 0);
            Vector2 tmpFacingUnitVector = new Vector2(0, 0);
            tmpBaddiePlayer_Dist = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // There is no IsAlive test and no radar call here, so every call within range steers.
            if (tmpBaddiePlayer_Dist.Length() < 576)
            {
                int tmpClosestSoldierID;
                tmpClosestSoldierID = Get_ID_ToClosest_Soldier_1(counter, 256);
                if (tmpClosestSoldierID != -1)
                {
                    // Found a Solider
                    tmpDistToClosestSoldier = Baddie_Data[tmpClosestSoldierID].Coords - Baddie_Data[counter].Coords;

                }
                int tmpBaddieID;
                tmpBaddieID = Get_ID_ToClosest_Enemy_1(counter, 256);
                if (tmpBaddieID != -1)
                {
                    // Hey, we found a live alien
                    tmpDistToClosestBaddie = Baddie_Data[tmpBaddieID].Coords - Baddie_Data[counter].Coords;
                }

                tmpDistToClosestWall = Get_Distance_ToClosest_Wall(counter);

                if (tmpBaddiePlayer_Dist.Length() != 0)
                {
                    tmpFinalNavAdjustments = Vector2.Normalize(tmpBaddiePlayer_Dist) * 5;
                }
                if (tmpDistToClosestBaddie.Length() != 0)
                {
                    tmpFinalNavAdjustments += Vector2.Normalize(tmpDistToClosestBaddie) * -2;
                }
                // A nearby soldier pulls with weight 4, and the wall offset pushes with weight 3.
                // With only the player due +X and a soldier due -Y, the sum (5,-4) normalizes to
                // about (0.78,-0.62).
                if (tmpDistToClosestSoldier.Length() != 0)
                {
                    tmpFinalNavAdjustments += Vector2.Normalize(tmpDistToClosestSoldier) * 4;
                }

                if (tmpDistToClosestWall.Length() != 0)
                {
                    tmpFinalNavAdjustments += Vector2.Normalize(tmpDistToClosestWall) * -3;
                }

                if (tmpFinalNavAdjustments.Length() != 0)
                {
                    tmpFacingUnitVector = Vector2.Normalize(tmpFinalNavAdjustments);
                }

                tmpFacing.X = -tmpFacingUnitVector.X * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.X += -tmpFacingUnitVector.Y * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                tmpFacing.Y = -tmpFacingUnitVector.Y * (float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                tmpFacing.Y -= -tmpFacingUnitVector.X * (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));

                // This variant turns a fixed 4 degrees per frame instead of a proportional amount.
                // A negative X raises the angle, so a target at (1,0) seen from heading 0 adds 4.
                // Y is not forced away from zero here, so a target exactly to the side, or a zero
                // nav vector, gets the doubled 8-degree turn, and a zero vector turns by -8.
                if (tmpFacing.Y > 0)
                {
                    if (tmpFacing.X < 0)          // Right turn
                    {
                        tmpRotationAngleDegrees += tmpTurnSpeed;
                    }
                    else
                    {
                        tmpRotationAngleDegrees -= tmpTurnSpeed;
                    }
                }
                else
                {
                    if (tmpFacing.X < 0)          // Right turn
                    {
                        tmpRotationAngleDegrees += tmpTurnSpeed * 2;
                    }
                    else
                    {
                        tmpRotationAngleDegrees -= tmpTurnSpeed * 2;
                    }
                }

                // Angle 0 points to -Y and angle 90 to +X, scaled by the 1.0 speed.
                P.X = (float)Math.Sin(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P.Y = -(float)Math.Cos(MathHelper.ToRadians(tmpRotationAngleDegrees));
                P *= tmpSpeed;

                tmpNewCoords.X = tmpNewCoords.X + (P.X);

                // P * 0 adds nothing, so each test checks the single point at the moved position.
                if (Check_Map_Collision(tmpNewCoords + P * 0) != 0)
                {
                    tmpNewCoords.X = OldCoords.X;
                }

                tmpNewCoords.Y = tmpNewCoords.Y + (P.Y);
                if (Check_Map_Collision(tmpNewCoords + P * 0) != 0)
                {
                    tmpNewCoords.Y = OldCoords.Y;
                }
            }
            // The walk frame wraps at 20, so a cycle takes 40 calls.
            if (tmpSpeed != 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                if (Baddie_Data[counter].Frame_Walk_Anim >= 20) Baddie_Data[counter].Frame_Walk_Anim = 0;
            }

            // Health is checked on every call, whatever the distance to the player. Death sets
            // Baddie_Type to 0, so the write-back empties Image and Update_Baddies skips the slot
            // from then on. IsAlive is not changed and no sound plays.
            if (Baddie_Data[counter].Health < 0)
            {
                Baddie_Type = 0;
                Create_A_Particle_Baddie_Split_1(counter);
            }

            Baddie_Data[counter].Image = Baddie_Type;
            Baddie_Data[counter].Coords = tmpNewCoords;
            Baddie_Data[counter].Face_Direction = tmpFaceDirection;
            Baddie_Data[counter].RotationAngleDegrees = tmpRotationAngleDegrees;
        }

    }
}
