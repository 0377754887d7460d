/*
 * Per-frame update routines for non-player units kept in the shared Baddie_Data array, plus the
 * neighbour searches they use. Each Update_ method takes one slot index and copies that slot's
 * position, heading and face direction into locals. It builds a steering vector from the player
 * position (Player_X, Player_Y) and from nearby slots found by the Get_ID_ToClosest_ helpers, then
 * turns the heading a fixed number of degrees toward that vector. It steps along the heading by
 * Movement_Speed (zero for some types), undoing each axis separately when Check_Map_Collision
 * reports a hit, and then writes the state back. The Image field doubles as the type code that the
 * searches match on: 10 soldier, 11 civilian, 20 escape pod, and 0 for a collapsed unit.
 */
#region Using Statements
using System;
using System.Xml.Serialization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Blaster
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        // --------------------------------------------------------

        // Update Baddies - Aliens Type 4
        private void Update_Baddies_Alien_4(int counter)
        {
            // Movement Variables
            int ally_image = 4;
            // Working copies of the slot's position, face direction and heading; they are written
            // back to Baddie_Data only at the end of the method.
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            // Pre-move position, used to undo each axis on its own when the moved point hits the
            // map.
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            // Units per call along the heading; it also gates the walk animation below, which for
            // this type therefore always advances.
            float Movement_Speed = 1f;
            // Degrees per call: the heading turns by this when the goal has a forward component,
            // and by twice this otherwise.
            float Rotation_Speed = 5f;

            // Heading in degrees, never wrapped; the sin/-cos step below makes angle 0 face
            // negative Y, and increasing the angle turns toward positive X.
            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 ally_MovementDirection, ally_MovementForce = new Vector2(0f, 0f);

            // Planner Variables
            Vector2 Avoid_Soldier_Force = new Vector2(0f, 0f),
                    Avoid_Enemy_Force = new Vector2(0f, 0f),
                    Chase_Human_Force = new Vector2(0f, 0f),
                    Avoid_Wall_Force = new Vector2(0f, 0f),
                    Total_Planned_Force = new Vector2(0f, 0f),
                    Normalized_Force = new Vector2(0f, 0f);

            // Slot index returned by the search helpers, or -1 when nothing is in range.
            int temp_REF_ID;

            // Find objective to head towards
            Chase_Human_Force = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // -----------------

            if (Chase_Human_Force.Length() < 24*24)
            {
                // Find Avoid Soldier Force
                temp_REF_ID = Get_ID_ToClosest_Soldier_1(counter, 256f);
                // Searches a 256 radius for the nearest slot with Image 10; on equal distance the
                // higher index wins.
                if (temp_REF_ID != -1)
                {
                    // Points from this alien to the soldier; it is added with a positive weight,
                    // so it pulls toward the soldier rather than away.
                    Avoid_Soldier_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Enemy Force
                temp_REF_ID = Get_ID_ToClosest_Enemy_1(counter, 256f);
                if (temp_REF_ID != -1)
                {
                    // Points toward the nearest live, occupied slot of any type within 256, which
                    // includes other aliens and humans.
                    Avoid_Enemy_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Walls Force
                Avoid_Wall_Force = Get_Distance_ToClosest_Wall(counter);

                // -----------------

                // Add Avoidance Forces to Total Planned Force
                if (Chase_Human_Force.Length() != 0)
                {
                    // Weights: player 5 toward, soldier 4 toward, neighbour 2 away, walls 3 away.
                    // Each term is normalised first, so only its direction counts. Example: player
                    // due east and a wall 64 below give (5,0) + (0,-3) = (5,-3).
                    Total_Planned_Force = Vector2.Normalize(Chase_Human_Force) * 5f;
                }
                // Each term is added only when it is non-zero, because a zero vector has no
                // direction to normalise.
                if (Avoid_Enemy_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Enemy_Force) * -2f;
                }
                if (Avoid_Soldier_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Soldier_Force) * 4f;
                }
                if (Avoid_Wall_Force.Length() != 0)
                {
                    // The wall probe sum lets opposite walls cancel, so walls on both sides of a
                    // corridor add nothing here.
                    Total_Planned_Force += Vector2.Normalize(Avoid_Wall_Force) * -3f;
                }

                // -----------------

                // Normalize the Total Planned Force
                if (Total_Planned_Force.Length() != 0)
                {
                    // If every term cancels, Normalized_Force stays (0,0) and the turn logic below
                    // takes its last branch, turning -10 degrees.
                    Normalized_Force = Vector2.Normalize(Total_Planned_Force);
                }

                // -----------------

                // Convert from World Space to Local Space
                ally_MovementDirection.X = -Normalized_Force.X * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                // Together these give X = -(F·right) and Y = F·forward, with forward = (sin a,
                // -cos a) and right = (cos a, sin a). Example: a = 0 and F = (1,0) give X = -1, Y
                // = 0.
                ally_MovementDirection.X += -Normalized_Force.Y * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementDirection.Y = -Normalized_Force.Y * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.Y -= -Normalized_Force.X * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                // Perform Limited Turning Circle Movement
                if (ally_MovementDirection.Y > 0)
                {
                    // Facing Behind
                    if (ally_MovementDirection.X < 0)
                    {
                        // Y > 0 means the goal has a forward component, so the turn is the slower
                        // 5 degrees. X < 0 means the goal lies to the right, and raising the angle
                        // turns right.
                        rotationAngleDegrees += Rotation_Speed;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed;
                    }
                }
                else
                {
                    // Facing Infront
                    if (ally_MovementDirection.X < 0)
                    {
                        // Goal abeam or behind, so the turn is 10 degrees. In the a = 0, F = (1,0)
                        // example, X = -1 and Y = 0 land here and the angle becomes 10.
                        rotationAngleDegrees += Rotation_Speed * 2f;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed * 2f;
                    }
                }

                // Unit vector along the new heading. The unit therefore moves where it now points
                // after the turn, not straight at the goal.
                ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                // At speed 1 the step is at most one unit per axis per call.
                ally_MovementForce = ally_MovementForce * Movement_Speed;

                // Move Character X
                ally_CurrentPosition.X += ally_MovementForce.X;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    // X and Y are tried in turn, so a unit blocked on one axis can still slide
                    // along the other. The point tested is the moved position itself, because the
                    // added term is multiplied by zero.
                    ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                }

                // Move Character Y
                ally_CurrentPosition.Y += ally_MovementForce.Y;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    // The Y step is tested with X already moved or already rolled back.
                    ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                }
            }

            // Only Perform Walking Animation if Moving is Allowed
            if (Movement_Speed != 0)
            {
                // Runs even when the player is out of range, because Movement_Speed is a constant
                // 1 here.
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                // Two calls per frame step; the value wraps to 0 at MAX_PLAYER_ANIM_WALK_FRAME.
                if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;
            }

            // Check if Baddie is Dead on Health
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                // Health of exactly 0 does not count. The split is requested on each call of this
                // method while Health stays below zero.
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            // Writing Image 0 takes the slot out of every search helper here, since each one
            // matches a specific non-zero code or requires Image != 0.
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            // Face_Direction is passed through unchanged.
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
        }

        // Update Baddies - Aliens Type 5
        private void Update_Baddies_Alien_5(int counter)
        {
            // Movement Variables
            int ally_image = 5;
            // Same steering as Update_Baddies_Alien_4; the only difference is the type code 5 it
            // writes back.
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            // Constant 1, so this type always moves while in range and always animates.
            float Movement_Speed = 1f;
            float Rotation_Speed = 5f;

            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 ally_MovementDirection, ally_MovementForce = new Vector2(0f, 0f);

            // Planner Variables
            Vector2 Avoid_Soldier_Force = new Vector2(0f, 0f),
                    Avoid_Enemy_Force = new Vector2(0f, 0f),
                    Chase_Human_Force = new Vector2(0f, 0f),
                    Avoid_Wall_Force = new Vector2(0f, 0f),
                    Total_Planned_Force = new Vector2(0f, 0f),
                    Normalized_Force = new Vector2(0f, 0f);

            // Holds the soldier result first, then the neighbour result.
            int temp_REF_ID;

            // Find objective to head towards
            Chase_Human_Force = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // -----------------

            if (Chase_Human_Force.Length() < 24 * 24)
            {
                // Find Avoid Soldier Force
                temp_REF_ID = Get_ID_ToClosest_Soldier_1(counter, 256f);
                if (temp_REF_ID != -1)
                {
                    Avoid_Soldier_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Enemy Force
                temp_REF_ID = Get_ID_ToClosest_Enemy_1(counter, 256f);
                if (temp_REF_ID != -1)
                {
                    Avoid_Enemy_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Walls Force
                Avoid_Wall_Force = Get_Distance_ToClosest_Wall(counter);

                // -----------------

                // Add Avoidance Forces to Total Planned Force
                if (Chase_Human_Force.Length() != 0)
                {
                    // Same weights as type 4: player 5, soldier 4, neighbour -2, walls -3.
                    Total_Planned_Force = Vector2.Normalize(Chase_Human_Force) * 5f;
                }
                if (Avoid_Enemy_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Enemy_Force) * -2f;
                }
                if (Avoid_Soldier_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Soldier_Force) * 4f;
                }
                if (Avoid_Wall_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Wall_Force) * -3f;
                }

                // -----------------

                // Normalize the Total Planned Force
                if (Total_Planned_Force.Length() != 0)
                {
                    // A zero total leaves the unit turning -10 degrees per call without a goal
                    // direction.
                    Normalized_Force = Vector2.Normalize(Total_Planned_Force);
                }

                // -----------------

                // Convert from World Space to Local Space
                ally_MovementDirection.X = -Normalized_Force.X * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.X += -Normalized_Force.Y * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementDirection.Y = -Normalized_Force.Y * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.Y -= -Normalized_Force.X * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                // Perform Limited Turning Circle Movement
                if (ally_MovementDirection.Y > 0)
                {
                    // Facing Behind
                    if (ally_MovementDirection.X < 0)
                    {
                        rotationAngleDegrees += Rotation_Speed;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed;
                    }
                }
                else
                {
                    // Facing Infront
                    if (ally_MovementDirection.X < 0)
                    {
                        rotationAngleDegrees += Rotation_Speed * 2f;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed * 2f;
                    }
                }

                // Heading unit vector after this call's turn.
                ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementForce = ally_MovementForce * Movement_Speed;

                // Move Character X
                ally_CurrentPosition.X += ally_MovementForce.X;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    // Per-axis rollback, as in type 4.
                    ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                }

                // Move Character Y
                ally_CurrentPosition.Y += ally_MovementForce.Y;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                }
            }

            // Only Perform Walking Animation if Moving is Allowed
            if (Movement_Speed != 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                // Wraps at MAX_PLAYER_ANIM_WALK_FRAME.
                if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;
            }

            // Check if Baddie is Dead on Health
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            // State is written back only here.
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
        }

        // Update Baddies - Aliens Type 6
        private void Update_Baddies_Alien_6(int counter)
        {
            // Movement Variables
            int ally_image = 6;
            // Same steering as types 4 and 5, writing back type code 6.
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            // Speed 0: this type turns toward its goal but never changes position, and its walk
            // animation never advances.
            float Movement_Speed = 0f;
            float Rotation_Speed = 5f;

            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            Vector2 ally_MovementDirection, ally_MovementForce = new Vector2(0f, 0f);

            // Planner Variables
            Vector2 Avoid_Soldier_Force = new Vector2(0f, 0f),
                    Avoid_Enemy_Force = new Vector2(0f, 0f),
                    Chase_Human_Force = new Vector2(0f, 0f),
                    Avoid_Wall_Force = new Vector2(0f, 0f),
                    Total_Planned_Force = new Vector2(0f, 0f),
                    Normalized_Force = new Vector2(0f, 0f);

            int temp_REF_ID;

            // Find objective to head towards
            Chase_Human_Force = new Vector2(Player_X, Player_Y) - Baddie_Data[counter].Coords;

            // -----------------

            if (Chase_Human_Force.Length() < 24 * 24)
            {
                // Find Avoid Soldier Force
                temp_REF_ID = Get_ID_ToClosest_Soldier_1(counter, 256f);
                if (temp_REF_ID != -1)
                {
                    Avoid_Soldier_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Enemy Force
                temp_REF_ID = Get_ID_ToClosest_Enemy_1(counter, 256f);
                if (temp_REF_ID != -1)
                {
                    Avoid_Enemy_Force = Baddie_Data[temp_REF_ID].Coords - Baddie_Data[counter].Coords;
                }

                // Find Avoid Walls Force
                Avoid_Wall_Force = Get_Distance_ToClosest_Wall(counter);

                // -----------------

                // Add Avoidance Forces to Total Planned Force
                if (Chase_Human_Force.Length() != 0)
                {
                    Total_Planned_Force = Vector2.Normalize(Chase_Human_Force) * 5f;
                }
                if (Avoid_Enemy_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Enemy_Force) * -2f;
                }
                if (Avoid_Soldier_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Soldier_Force) * 4f;
                }
                if (Avoid_Wall_Force.Length() != 0)
                {
                    Total_Planned_Force += Vector2.Normalize(Avoid_Wall_Force) * -3f;
                }

                // -----------------

                // Normalize the Total Planned Force
                if (Total_Planned_Force.Length() != 0)
                {
                    // The normalised force only feeds the turn, since there is no step for this
                    // type.
                    Normalized_Force = Vector2.Normalize(Total_Planned_Force);
                }

                // -----------------

                // Convert from World Space to Local Space
                ally_MovementDirection.X = -Normalized_Force.X * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.X += -Normalized_Force.Y * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementDirection.Y = -Normalized_Force.Y * (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.Y -= -Normalized_Force.X * (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                // Perform Limited Turning Circle Movement
                if (ally_MovementDirection.Y > 0)
                {
                    // Facing Behind
                    if (ally_MovementDirection.X < 0)
                    {
                        rotationAngleDegrees += Rotation_Speed;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed;
                    }
                }
                else
                {
                    // Facing Infront
                    if (ally_MovementDirection.X < 0)
                    {
                        rotationAngleDegrees += Rotation_Speed * 2f;
                    }
                    else
                    {
                        rotationAngleDegrees -= Rotation_Speed * 2f;
                    }
                }

                ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                // With speed 0 the step is (0,0), so both collision checks below test the
                // unchanged position.
                ally_MovementForce = ally_MovementForce * Movement_Speed;

                // Move Character X
                ally_CurrentPosition.X += ally_MovementForce.X;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                }

                // Move Character Y
                ally_CurrentPosition.Y += ally_MovementForce.Y;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                }
            }

            // Only Perform Walking Animation if Moving is Allowed
            if (Movement_Speed != 0)
            {
                // Skipped for this type while Movement_Speed stays 0.
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;
            }

            // Check if Baddie is Dead on Health
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            // Coords is rewritten with its own value for this type.
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
        }

        // --------------------------------------------------------

        // Get Distance to Closest Wall
        private Vector2 Get_Distance_ToClosest_Wall(int REF_ID)
        {
            // Sum of unit vectors pointing toward each of the four probes, 64 units out, that hit
            // the map.
            Vector2 Total_Force = new Vector2(0f,0f);

            // Collect Baddie Information on
            //  - Distance
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            // RIGHT
            if (Check_Map_Collision(Baddie_Location + new Vector2(64f, 0f)) != 0) Total_Force = new Vector2(1f, 0f);

            // LEFT
            if (Check_Map_Collision(Baddie_Location + new Vector2(-64f, 0f)) != 0) Total_Force += new Vector2(-1f, 0f);

            // UP
            if (Check_Map_Collision(Baddie_Location + new Vector2(0f, -64f)) != 0) Total_Force += new Vector2(0f, -1f);

            // DOWN
            if (Check_Map_Collision(Baddie_Location + new Vector2(0f, 64f)) != 0) Total_Force += new Vector2(0f, 1f);

            // The result is a direction sum, not a distance. Walls right and above give (1,0) +
            // (0,-1) = (1,-1), and walls left and right cancel to (0,0). Callers weight it by -3
            // to push away.
            return Total_Force;
        }

        // Get ID of Closest Soldier
        private int Get_ID_ToClosest_Soldier_1(int REF_ID, float Closest_Distance)
        {
            // -1 means no soldier was found within Closest_Distance.
            int Target_REF_ID = -1;

            // Collect Baddie Information on
            //  - Distance
            float Baddie_Distance;
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            // Closest_Distance starts as the search radius and shrinks to each nearer match, so
            // the result is the nearest. Because the test is <=, a later slot at equal distance
            // wins.
            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                // Soldiers are identified by Image == 10. The slot asking is
                // skipped so it never finds itself.
                if ((Baddie_Data[counter].Image == 10) && (REF_ID != counter))
                {
                    Baddie_Distance = (Baddie_Data[counter].Coords - Baddie_Location).Length();

                    if (Baddie_Distance <= Closest_Distance)
                    {
                        Closest_Distance = Baddie_Distance;
                        Target_REF_ID = counter;
                    }
                }
            }

            // Returns a slot index into Baddie_Data, or -1.
            return Target_REF_ID;
        }

        // Get ID of Closest Enemy
        private int Get_ID_ToClosest_Enemy_1(int REF_ID, float Closest_Distance)
        {
            // -1 means no live, occupied slot was found within Closest_Distance.
            int Target_REF_ID = -1;

            // Collect Baddie Information on
            //  - Distance
            float Baddie_Distance;
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                // Any occupied, live slot other than the caller counts, whatever its type, so
                // soldiers, civilians, pods and other aliens all qualify.
                if ((Baddie_Data[counter].Image != 0) && (Baddie_Data[counter].IsAlive) && (REF_ID != counter))
                {
                    Baddie_Distance = (Baddie_Data[counter].Coords - Baddie_Location).Length();

                    if (Baddie_Distance <= Closest_Distance)
                    {
                        Closest_Distance = Baddie_Distance;
                        Target_REF_ID = counter;
                    }
                }
            }

            // Nearest match within the radius, with ties going to the higher index.
            return Target_REF_ID;
        }

        // --------------------------------------------------------

        // Update Baddies - Slug
        private void Update_Baddies_Slug_1(int counter)
        {
            // Movement Variables
            int ally_image = 2;
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            // Speed 0: the slug never changes position and only rotates and animates.
            float Movement_Speed = 0f;

            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            if (Check_Map_Collision((int)ally_CurrentPosition.X, (int)ally_CurrentPosition.Y) == 0)
            {
            }
            else
            {
                if (Check_Map_Collision((int)ally_CurrentPosition.X, (int)ally_CurrentPosition.Y - 4) == 0)
                {
                }
            }

            if (Check_Map_Collision((int)ally_CurrentPosition.X + (ally_Face_Direction * 30), (int)ally_CurrentPosition.Y - 48) == 0)
            {
            }
            else
            {
            }

            if (Check_Map_Collision((int)ally_CurrentPosition.X + (ally_Face_Direction * 5), (int)ally_CurrentPosition.Y + 15) == 0 &&
                Check_Map_Collision((int)ally_CurrentPosition.X + (ally_Face_Direction * 10), (int)ally_CurrentPosition.Y + 20) == 0 &&
                Check_Map_Collision((int)ally_CurrentPosition.X + (ally_Face_Direction * 15), (int)ally_CurrentPosition.Y + 25) == 0)
            {
            }

            // MovementDirection stays (0,0) unless the player is within range, and that decides
            // the turn below.
            Vector2 ally_MovementDirection = new Vector2(0f, 0f), ally_MovementForce = new Vector2(0f, 0f);
            // Points from the player to the slug, the reverse of the alien chase vector.
            Vector2 ally_ToMouse = Baddie_Data[counter].Coords - new Vector2(Player_X, Player_Y);

            // Range is 512.
            if (ally_ToMouse.Length() < 256 * 2f)
            {
                // Convert from World Space to Local Space
                ally_MovementDirection.X = ally_ToMouse.X *
                                             (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                // X is (slug - player)·right; a negative value means the player lies to the right
                // of the heading.
                ally_MovementDirection.X += ally_ToMouse.Y *
                                              (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementDirection.Y = ally_ToMouse.Y *
                                             (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.Y -= ally_ToMouse.X *
                                              (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                // The step is zero because Movement_Speed is 0.
                ally_MovementForce = ally_MovementForce * Movement_Speed;

                // Move Character X
                ally_CurrentPosition.X += ally_MovementForce.X;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                }

                // Move Character Y
                ally_CurrentPosition.Y += ally_MovementForce.Y;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                }
            }

            // Turning right when the player is on the right swings the heading toward the player,
            // where it then alternates ±2 degrees. Out of range X is 0, so the slug turns -2
            // degrees every call.
            if (ally_MovementDirection.X < 0)
            {
                rotationAngleDegrees += 2;
            }
            else
            {
                rotationAngleDegrees -= 2;
            }

            // Perform Walking Animation
            Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
            // Advances on every call, regardless of movement.
            if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;

            // Check if Baddie is Dead on Health
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
        }

        // --------------------------------------------------------

        // ------------
        private int Get_ID_ToClosest_Human_ANY(int REF_ID)
        {
            int Target_REF_ID = -1;

            // Fixed radius of 48 (24 * 2).
            float Baddie_Distance, Closest_Distance = 24f * 2f;
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                // Soldiers (10) and civilians (11) both match. The nearest within 48 wins, and -1
                // is returned if none.
                if (REF_ID != counter)
                {
                    // ----------------------
                    // Soldier or Civilian
                    if (Baddie_Data[counter].Image == 10 || Baddie_Data[counter].Image == 11)
                    {
                        Baddie_Distance = (Baddie_Data[counter].Coords - Baddie_Location).Length();

                        if (Baddie_Distance <= Closest_Distance)
                        {
                            Closest_Distance = Baddie_Distance;
                            Target_REF_ID = counter;
                        }
                    }
                }
                // ----------------------
            }

            return Target_REF_ID;
        }
        // ---

        // GET CLOSEST SOLDIER HUMAN
        private int Get_ID_ToClosest_Soldier_1(int REF_ID)
        {
            int Target_REF_ID = -1;

            // Same search as the two-argument overload, but with a fixed radius of 48.
            float Baddie_Distance, Closest_Distance = 24f * 2f;
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                // Soldier ONLY
                if ((Baddie_Data[counter].Image == 10) && (REF_ID != counter))
                {
                    Baddie_Distance = (Baddie_Data[counter].Coords - Baddie_Location).Length();

                    if (Baddie_Distance <= Closest_Distance)
                    {
                        Closest_Distance = Baddie_Distance;
                        Target_REF_ID = counter;
                    }
                }
                // ----------------------
            }

            return Target_REF_ID;
        }

        // ---
        // GET CLOSEST Escape POD
        private int Get_ID_ToClosest_Escape_Pod_1(int REF_ID)
        {
            int Target_REF_ID = -1;

            // Searches for escape pods (Image 20) within a fixed 512.
            float Baddie_Distance, Closest_Distance = 512f;
            Vector2 Baddie_Location = Baddie_Data[REF_ID].Coords;

            for (int counter = 0; counter < BADDIE_MAX_DATA; counter++)
            {
                // Escape Pod ONLY
                if ((Baddie_Data[counter].Image == 20) && (REF_ID != counter))
                {
                    Baddie_Distance = (Baddie_Data[counter].Coords - Baddie_Location).Length();

                    if (Baddie_Distance <= Closest_Distance)
                    {
                        Closest_Distance = Baddie_Distance;
                        Target_REF_ID = counter;
                    }
                }
                // ----------------------
            }

            return Target_REF_ID;
        }

        // --------------------------------------------------------

        // Update Human Soldiers Number 1
        private void Update_Humans_Soldier_1(int counter)
        {
            int ally_image = 10;
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            // Stays 0 unless another human is within 48, so the soldier moves only when crowded.
            float Movement_Speed = 0f;

            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            // Movement
            Vector2 ally_ToMouse = Baddie_Data[counter].Coords - new Vector2(Player_X, Player_Y);
            Vector2 ally_MovementDirection = new Vector2(0f, 0f), ally_MovementForce = new Vector2(0f, 0f);

            int Target_REF_ID;

            // Within 448 of the player the steering runs. Outside it MovementDirection stays zero
            // and the turn below is a steady -10 degrees.
            if (ally_ToMouse.Length() < 64 * 7f)
            {
                if (ally_ToMouse.Length() < 64 * 2f)
                {
                    // Inside 128 the vector flips to point at the player instead of away from it.
                    ally_ToMouse = ally_ToMouse * -1f;
                    Movement_Speed = 0f;
                }

                Target_REF_ID = Get_ID_ToClosest_Human_ANY(counter);
                if (Target_REF_ID != -1)
                {
                    // Adds (other - self) * 5 using raw distance. A neighbour 40 units off adds a
                    // vector of length 200, set against a player term of up to 448.
                    ally_ToMouse = ally_ToMouse - ((Baddie_Data[counter].Coords - Baddie_Data[Target_REF_ID].Coords) * 5f);
                    // Speed becomes 2 only here, so a soldier with no human within 48 only turns.
                    if (Movement_Speed == 0f) Movement_Speed = 2f;
                }

                // Only the direction is kept; the raw magnitudes above decide which term wins.
                ally_ToMouse = Vector2.Normalize(ally_ToMouse);

                // Convert from World Space to Local Space
                ally_MovementDirection.X = ally_ToMouse.X *
                                             (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                // X ends up as v·right; Y is computed but not used by the turn.
                ally_MovementDirection.X += ally_ToMouse.Y *
                                              (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementDirection.Y = ally_ToMouse.Y *
                                             (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementDirection.Y -= ally_ToMouse.X *
                                              (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                ally_MovementForce = ally_MovementForce * Movement_Speed;

                // Move Character X
                ally_CurrentPosition.X += ally_MovementForce.X;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                }

                // Move Character Y
                ally_CurrentPosition.Y += ally_MovementForce.Y;

                // If Character Collided - Then Restore Last Location
                if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                {
                    ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                }
            }

            // The turn drives the heading opposite v: away from the player inside 128, toward the
            // player from 128 to 448, and away from a crowding neighbour. Example: heading 0 and v
            // = (-1,0) give X = -1, so the angle rises by 10 and the soldier turns right, away
            // from v.
            if (ally_MovementDirection.X < 0)
            {
                rotationAngleDegrees += 10;
            }
            else
            {
                rotationAngleDegrees -= 10;
            }

            // Only Perform Walking Animation if Moving is Allowed
            if (Movement_Speed != 0)
            {
                Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;
            }

            // Check if Baddie is Dead on Health
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                // Applies whether or not the soldier was in range this call.
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            // The soldier's Image is rewritten as 10 unless it collapsed to 0.
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
        }

        // Update Human Civilians Number 1
        private void Update_Humans_Civilian_1(int counter)
        {
            int ally_image = 11;
            Vector2 ally_CurrentPosition = Baddie_Data[counter].Coords;
            Vector2 old_ally_CurrentPosition = ally_CurrentPosition;
            int ally_Face_Direction = Baddie_Data[counter].Face_Direction;
            float Movement_Speed = 0f;

            float rotationAngleDegrees = Baddie_Data[counter].RotationAngleDegrees;

            // Movement
            int ally_AI_Mode = Baddie_Data[counter].AI_Mode;

            // Points from the player to the civilian.
            Vector2 ally_ToMouse = Baddie_Data[counter].Coords - new Vector2(Player_X, Player_Y);
            Vector2 ally_MovementDirection = new Vector2(0f, 0f), ally_MovementForce = new Vector2(0f, 0f);

            // -------
            int Target_REF_ID;
            int Target_REF_ID_2;

            // EVENT 0 - Idle
            if (ally_AI_Mode == 0)
            {
                // Set Image for Idle Sequence
                rotationAngleDegrees = 0f;
                // Mode 0 holds angle 0 and a fixed frame on every call.
                Baddie_Data[counter].Frame_Walk_Anim = MAX_PLAYER_ANIM_WALK_FRAME;

                // IF (Distance to Player <= 64) then SWITCH EVENT to 1
                if (ally_ToMouse.Length() <= 64f)
                {
                    // The mode checks that follow are separate ifs, not else-ifs, so switching
                    // here runs mode 1 in the same call.
                    ally_AI_Mode = 1;
                    Baddie_Data[counter].Frame_Walk_Anim = MAX_PLAYER_ANIM_WALK_FRAME; // Set Image for Move Out of Way Sequence
                }
            }

            // EVENT 1 - Move Out of Way
            if (ally_AI_Mode == 1)
            {

                // Set Image for started Moving Soldier - Neutral Release
                rotationAngleDegrees = 0f;
                // Counts up from MAX_PLAYER_ANIM_WALK_FRAME by 0.25 per call. Reaching 33 takes
                // (33 - MAX_PLAYER_ANIM_WALK_FRAME) / 0.25 calls, or one call if that constant is
                // already 33 or more.
                Baddie_Data[counter].Frame_Walk_Anim += 0.25f;
                if (Baddie_Data[counter].Frame_Walk_Anim >= 33f)
                {
                    Baddie_Data[counter].Frame_Walk_Anim = 0f;

                    // The frame resets to 0, and mode 2 also runs in this same call.
                    ally_AI_Mode = 2;
                }
            }

            // EVENT 2 - If (Distance to Player < 320) then Move AWAY from Player and Move towards Spaceship Pod
            if (ally_AI_Mode == 2)
            {
                // Steering runs only within 320 of the player.
                if (ally_ToMouse.Length() < 10 * 32f)
                {
                    if (ally_ToMouse.Length() < 128f)
                    {
                        // Inside 128 the player term flips, as in the soldier update.
                        ally_ToMouse = ally_ToMouse * -1f;
                    }

                    Target_REF_ID = Get_ID_ToClosest_Human_ANY(counter);
                    if (Target_REF_ID != -1)
                    {
                        // Same neighbour term and 48 radius as the soldier.
                        ally_ToMouse = ally_ToMouse - ((Baddie_Data[counter].Coords - Baddie_Data[Target_REF_ID].Coords) * 5f);
                        if (Movement_Speed == 0f) Movement_Speed = 2f;
                    }

                    Target_REF_ID_2 = Get_ID_ToClosest_Escape_Pod_1(counter);
                    if (Target_REF_ID_2 != -1)
                    {
                        // Adds (self - pod) * 25. As with the soldier, the heading settles
                        // opposite the summed vector, so this term steers toward the pod. Example:
                        // player 200 above and pod 100 to the right give (0,200) + (-2500,0) =
                        // (-2500,200), so the heading settles almost due right.
                        ally_ToMouse = ally_ToMouse + ((Baddie_Data[counter].Coords - Baddie_Data[Target_REF_ID_2].Coords) * 25f);
                        // Speed becomes 2 if a neighbour, a pod or both are found; with neither,
                        // the civilian only turns.
                        if (Movement_Speed == 0f) Movement_Speed = 2f;
                    }

                    // Magnitudes are dropped here; only the direction of the weighted sum drives
                    // the turn.
                    ally_ToMouse = Vector2.Normalize(ally_ToMouse);

                    // Convert from World Space to Local Space
                    ally_MovementDirection.X = ally_ToMouse.X *
                                                 (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                    ally_MovementDirection.X += ally_ToMouse.Y *
                                                  (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                    ally_MovementDirection.Y = ally_ToMouse.Y *
                                                 (float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));
                    ally_MovementDirection.Y -= ally_ToMouse.X *
                                                  (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));

                    ally_MovementForce.X = (float)(Math.Sin(MathHelper.ToRadians(rotationAngleDegrees)));
                    ally_MovementForce.Y = -(float)(Math.Cos(MathHelper.ToRadians(rotationAngleDegrees)));

                    // The step is two units along the heading when the speed was set, and zero
                    // otherwise.
                    ally_MovementForce = ally_MovementForce * Movement_Speed;

                    // Move Character X
                    ally_CurrentPosition.X += ally_MovementForce.X;

                    // If Character Collided - Then Restore Last Location
                    if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                    {
                        ally_CurrentPosition.X = old_ally_CurrentPosition.X;
                    }

                    // Move Character Y
                    ally_CurrentPosition.Y += ally_MovementForce.Y;

                    // If Character Collided - Then Restore Last Location
                    if (Check_Map_Collision(ally_CurrentPosition + (ally_MovementForce * new Vector2(0f, 0f))) != 0)
                    {
                        ally_CurrentPosition.Y = old_ally_CurrentPosition.Y;
                    }
                }

                // Runs in mode 2 even beyond 320. There X is 0, so the civilian turns -4 degrees
                // every call.
                if (ally_MovementDirection.X < 0)
                {
                    rotationAngleDegrees += 4;
                }
                else
                {
                    rotationAngleDegrees -= 4;
                }

                // Only Perform Walking Animation if Moving is Allowed
                if (Movement_Speed != 0)
                {
                    // In mode 2 this replaces the mode 1 countdown as the animation driver.
                    Baddie_Data[counter].Frame_Walk_Anim += 0.5f;
                    if (Baddie_Data[counter].Frame_Walk_Anim >= MAX_PLAYER_ANIM_WALK_FRAME) Baddie_Data[counter].Frame_Walk_Anim = 0f;
                }
            }

            // Check if Baddie is Dead on Health, whatever the mode
            if (Baddie_Data[counter].Health < 0f)
            {
                // Collapse Baddie Mesh
                ally_image = 0;
                // The death check runs in every mode, including idle.
                Create_A_Particle_Baddie_Split_1(counter);
            }

            // Update Updated Info on Baddies
            Baddie_Data[counter].Image = ally_image;
            Baddie_Data[counter].Coords = ally_CurrentPosition;
            Baddie_Data[counter].Face_Direction = ally_Face_Direction;
            Baddie_Data[counter].RotationAngleDegrees = rotationAngleDegrees;
            // AI_Mode is saved so the idle, move-out and flee progression carries over to the next
            // call.
            Baddie_Data[counter].AI_Mode = ally_AI_Mode;
        }

        // --------------------------------------------------------
    }
}
