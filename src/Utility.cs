/*
 * Axis-aligned box collision test. It returns the smallest single-axis offset that would move
 * object1 out of object2, or a zero vector when they do not overlap.
 */
using System;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    public class Utility
    {
        public static Vector3 checkForCollisions(Entity3D object1, Entity3D object2)
        {
            Vector3 adjVector = Vector3.Zero;

            // The comparisons are strict, so boxes that only touch on a face are not colliding.
            if (object1.MinX < object2.MaxX && object1.MaxX > object2.MinX
                && object1.MinY < object2.MaxY && object1.MaxY > object2.MinY
                && object1.MinZ < object2.MaxZ && object1.MaxZ > object2.MinZ)
            {
                //If we are here, we're colliding.
                float smallestOverlap;
                float currentAdjustment = 0;
                // The sign follows which side object1's Position is on. For example, object1
                // spanning X 0 to 2 to the left of object2 spanning 1 to 3 gives 1 - 2 = -1,
                // pushing object1 back along -X.
                if (object1.Position.X < object2.Position.X) currentAdjustment = object2.MinX - object1.MaxX; else currentAdjustment = object2.MaxX - object1.MinX;
                smallestOverlap = currentAdjustment;
                adjVector = new Vector3(1, 0, 0);

                if (object1.Position.Y < object2.Position.Y) currentAdjustment = object2.MinY - object1.MaxY; else currentAdjustment = object2.MaxY - object1.MinY;
                // Strict less-than means ties keep the earlier axis, X before Y before Z.
                if (Math.Abs(currentAdjustment) < Math.Abs(smallestOverlap))
                {
                    smallestOverlap = currentAdjustment;
                    adjVector = new Vector3(0, 1, 0);
                }
                if (object1.Position.Z < object2.Position.Z) currentAdjustment = object2.MinZ - object1.MaxZ; else currentAdjustment = object2.MaxZ - object1.MinZ;
                if (Math.Abs(currentAdjustment) < Math.Abs(smallestOverlap))
                {
                    smallestOverlap = currentAdjustment;
                    adjVector = new Vector3(0, 0, 1);
                }

                adjVector *= smallestOverlap;
                return adjVector;
            }
            else
                return adjVector;
        }
    }
}
