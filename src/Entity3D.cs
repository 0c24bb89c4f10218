/*
 * Supplies the common 3D body for game objects: a position, an axis-aligned box derived from it,
 * velocity, drawing state and per-frame physics. The cached box bounds are recomputed through Move
 * and Teleport, so position must change only through those methods for collisions to stay
 * accurate. Each customUpdate applies weighted gravity, bounds and speed limits, then moves by
 * velocity. It then tests the box against every level entity and lets onCollision push it out
 * along the axis of least overlap, setting onGround when pushed upward.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class Entity3D
    {
        protected Model model;
        /// <summary>
        /// These are the cached box bounds, each half a dimension either side of position, kept
        /// current by CalculateMinMaxXYZ.
        /// </summary>
        float minX;
        float maxX;
        float minY;
        float maxY;
        float minZ;
        float maxZ;

        protected Vector3 position;
        Vector3 dimensions;

        Vector3 startPosition;
        protected Vector3 velocity;

        protected Game1 game;

        public bool Alive;

        public Texture2D Texture;
        private float opacity = 1f;

        protected float Weight = 0f;

        public Matrix RotationMatrix = Matrix.Identity;
        public float rotationY = 0f;
        public float rotationZ = 0f;

        public bool spinning = false;

        public bool Shadowed = false;

        Vector3 forward = Vector3.One;
        Vector3 up = Vector3.One;

        public bool onGround = false;
        public Entity3D(Vector3 position, Model model, Vector3 dimensions, Game1 game)
        {
            this.game = game;

            velocity = Vector3.Zero;
            this.position = position;
            this.startPosition = position;
            this.model = model;

            this.dimensions = dimensions;
            CalculateMinMaxXYZ();

            // Any failure reading the first mesh's first effect as a BasicEffect falls back to
            // game.Empty.
            try
            {
                Texture = ((BasicEffect)(model.Meshes[0].Effects[0])).Texture;
            }
            catch
            {
                Texture = game.Empty;
            }
            Alive = true;
        }

        #region Get/Set
        public float MinX
        {
            get
            {
                return minX;
            }
        }
        public float MaxX
        {
            get
            {
                return maxX;
            }
        }
        public float MinY
        {
            get
            {
                return minY;
            }
        }
        public float MaxY
        {
            get
            {
                return maxY;
            }
        }
        public float MinZ
        {
            get
            {
                return minZ;
            }
        }
        public float MaxZ
        {
            get
            {
                return maxZ;
            }
        }

        public Vector3 Velocity
        {
            get
            {
                return velocity;
            }
            set
            {
                velocity = value;
            }
        }

        public Vector3 Position
        {
            get
            {
                return position;
            }
        }

        public Vector3 Dimensions
        {
            get
            {
                return dimensions;
            }
        }

        public Model Model
        {
            get
            {
                return model;
            }
        }

        public float Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                // Values are clamped into 0 to 1, so faders can subtract past zero and still
                // reliably test Opacity <= 0.
                if (value > 1f)
                    value = 1f;
                if (value < 0f)
                    value = 0f;

                opacity = value;
            }
        }

        public Vector3 Forward
        {
            get { return forward; }
            set { forward = value; }
        }

        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        #endregion

        private void CalculateMinMaxXYZ()
        {
            minX = position.X - dimensions.X / 2;
            maxX = position.X + dimensions.X / 2;
            minY = position.Y - dimensions.Y / 2;
            maxY = position.Y + dimensions.Y / 2;
            minZ = position.Z - dimensions.Z / 2;
            maxZ = position.Z + dimensions.Z / 2;
        }

        public void Move(Vector3 adjVector)
        {
            position += adjVector;
            CalculateMinMaxXYZ();
        }

        public void Teleport(Vector3 newPosition)
        {
            position = newPosition;
            CalculateMinMaxXYZ();
        }

        protected void PointTowardsMovementDirection(Vector3 Direction)
        {
            // CreateLookAt builds a view matrix, which is a pure rotation when the eye is at the
            // origin. Transposing it inverts that rotation, giving a world rotation that faces
            // Direction.
            RotationMatrix = Matrix.CreateLookAt(Vector3.Zero, Direction, Vector3.Up);
            RotationMatrix = Matrix.Transpose(RotationMatrix);
        }

        public virtual void Reset()
        {
            Teleport(startPosition);
        }

        protected Vector3 checkForCollisions(Entity3D other)
        {
            Vector3 adjVector = Vector3.Zero;
            // The boxes collide only if they overlap on all three axes. Strict comparisons mean
            // boxes that merely touch return a zero vector.
            if (MinX < other.MaxX &&
                MaxX > other.MinX &&
                MinY < other.MaxY &&
                MaxY > other.MinY &&
                MinZ < other.MaxZ &&
                MaxZ > other.MinZ)
            {
                // Determine the least amount of overlap so we can move the player out
                float adjVal;

                float lowestOverlap = 0f;

                // Each axis gets the signed distance that would separate the boxes, pushing toward
                // the side this entity's centre is on. For example, with this box spanning X -1 to
                // 1 and the other spanning 0.5 to 2.5, this centre is lower, so adjVal = 0.5 - 1 =
                // -0.5.
                if (Position.X < other.Position.X)
                    adjVal = (other.MinX - MaxX);
                else
                    adjVal = (other.MaxX - MinX);
                lowestOverlap = adjVal;
                adjVector = new Vector3(1, 0, 0);

                if (Position.Y < other.Position.Y)
                    adjVal = (other.MinY - MaxY);
                else
                    adjVal = (other.MaxY - MinY);
                // Strict comparisons mean ties keep the earlier axis, preferring X over Y over Z.
                if (Math.Abs(adjVal) < Math.Abs(lowestOverlap))
                {
                    lowestOverlap = adjVal;
                    adjVector = new Vector3(0, 1, 0);
                }

                if (Position.Z < other.Position.Z)
                    adjVal = (other.MinZ - MaxZ);
                else
                    adjVal = (other.MaxZ - MinZ);
                if (Math.Abs(adjVal) < Math.Abs(lowestOverlap))
                {
                    lowestOverlap = adjVal;
                    adjVector = new Vector3(0, 0, 1);
                }

                adjVector *= lowestOverlap;
                return adjVector;
            }
            return adjVector;
        }

        protected virtual void onCollision(Entity3D other, Vector3 adjVector)
        {
            if (adjVector.Y != 0)
            {
                // Unless the entity already moves away from the surface faster than the push,
                // vertical speed is set to -2. Against a ceiling this starts a fall; on a floor
                // the next Move sinks the entity back in, so the next frame sees contact again.
                if (adjVector.Y < 0 && Velocity.Y < adjVector.Y ||
                    adjVector.Y > 0 && Velocity.Y > adjVector.Y)
                { }
                else
                    Velocity = new Vector3(Velocity.X, -2f, Velocity.Z);

                if (adjVector.Y > 0)
                    onGround = true;
            }
            if (adjVector.X != 0)
            {
            }
            if (adjVector.Z != 0)
            {
            }

            // The push is applied on every axis, though only a vertical push changes velocity.
            Move(adjVector);
        }

        public virtual void customUpdate(GameTime gameTime)
        {
            // Weight scales gravity, so a weight of 0, as Powerup uses, leaves velocity untouched.
            Velocity += Game1.GRAVITY * Weight;
            // Leaving the ±750 square on X or Z only marks the entity dead; this update still
            // moves and collides it.
            if (Position.X > 750f || Position.X < -750f ||
                Position.Z > 750f || Position.Z < -750f)
                Alive = false;


            // Falling below -100 lifts the entity to Y 0 at the same X and Z, without clearing its
            // velocity.
            if (Position.Y < -100)
                Teleport(new Vector3(Position.X, 0, Position.Z));
            // Keep velocity in check
            if (velocity.Y > 15)
                velocity.Y = 15;
            else if (velocity.Y < -15)
                velocity.Y = -15;

            // Movement happens before the collision tests, so the pushes from onCollision correct
            // this frame's step. Vertical speed has already been clamped to ±15 above.
            Move(Velocity);
            // This is cleared before the loop so onGround is true only if this frame's collisions
            // pushed the entity upward. Subclasses that read it before calling base.customUpdate
            // see the previous frame's value.
            onGround = false;
            foreach (Entity3D e in EntityFactory.GetLevelEntities())
            {
                Vector3 checkAdj = checkForCollisions(e);
                if (checkAdj != Vector3.Zero)
                    onCollision(e, checkAdj);
            }
        }

        public virtual void customDraw()
        {
            game.DrawWithRimLight(this);
        }
    }
}
