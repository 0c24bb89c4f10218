/*
 * Enemy that drifts across the floor at a fixed horizontal speed, falls under gravity and bounces
 * off level geometry by mirroring its velocity. Each update applies gravity, despawns or respawns
 * it at the arena bounds, clamps vertical speed, moves it and then resolves collisions against
 * every level entity. GetNewTarget picks a fresh random direction.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class E_Bounce : Enemy
    {
        /// <summary>
        /// Horizontal speed after GetNewTarget normalises its random direction.
        /// </summary>
        private const float MOVE_SPEED = 3.5f;
        /// <summary>
        /// Cap on vertical speed in either direction, so a long fall cannot build unbounded speed.
        /// </summary>
        private const int TERMINAL_VELOCITY = 15;
        public E_Bounce(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            startingHealth = 10;
            PointWorth = 25;
        }

        public override void SetParameters()
        {
            // Texture is assigned before the base call, so the base runs with it already set.
            Texture = game.astTex;
            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            velocity += Game1.GRAVITY * Weight;

            // Leaving the 1500 by 1500 square centred on the origin kills the enemy, while falling
            // below Y -100 lifts it back to height 0 at the same X and Z.
            if (Position.X > 750 || Position.X < -750 || Position.Z > 750 || Position.Z < -750)
                Alive = false;
            if (Position.Y < -100)
                Teleport(new Vector3(Position.X, 0, Position.Z));

            if (velocity.Y > TERMINAL_VELOCITY)
                velocity.Y = TERMINAL_VELOCITY;
            else if (velocity.Y < -TERMINAL_VELOCITY)
                velocity.Y = -TERMINAL_VELOCITY;

            Move(Velocity);
            // Cleared before the collision pass, so it stays false unless a collision during this
            // update sets it again.
            onGround = false;

            foreach (Entity3D e in EntityFactory.GetLevelEntities())
            {
                Vector3 adjVector = checkForCollisions(e);
                if (adjVector != Vector3.Zero)
                    onCollision(e, adjVector);
            }
        }

        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            // Mirrors the velocity on each axis the collision pushed it out along, which makes the
            // enemy bounce off walls. Vertical velocity is left for the base to handle.
            if (adjVector.X != 0)
                velocity.X *= -1;
            if (adjVector.Z != 0)
                velocity.Z *= -1;

            base.onCollision(other, adjVector);
        }

        public override void GetNewTarget()
        {
            // Random.Next has an exclusive upper bound, so each axis gets an integer from -5 to 5.
            // The (5,0,5) fallback avoids normalising a zero vector. Example: (3,0,-4) normalises
            // to (0.6,0,-0.8) and scales to (2.1,0,-2.8). Y is set to 0 here, which drops any
            // vertical speed.
            Vector3 newVelocity = new Vector3(Game1.RandomNumber.Next(-5, 6), 0, Game1.RandomNumber.Next(-5, 6));
            if (newVelocity.X == 0 && newVelocity.Z == 0)
                newVelocity = new Vector3(5, 0, 5);
            newVelocity.Normalize();
            newVelocity *= MOVE_SPEED;
            Velocity = newVelocity;
        }

        public override void customDraw()
        {
            // Spins the model 0.1 radians for every draw call.
            rotationY += 0.1f;
            game.DrawWithRimLight(this, 1.25f);
        }
    }
}
