/*
 * Wandering enemy that drops a trail object at its position every 300 ms and moves only along the
 * X or Z axis. It turns onto the other axis at random intervals or when pushed sideways, and it
 * swaps between two models to animate.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    public class E_Trail : Enemy
    {
        const float MOVE_SPEED = 4f;
        const int MOVE_TIME = 2000;
        const int POOP_INTERVAL = 300;
        const int ANIM_TIME = 400;
        /// <summary>
        /// Both timers start at zero, so the first update drops a trail object and picks a first
        /// direction at once.
        /// </summary>
        float poopTimer = 0;
        float moveTimer = 0;
        float animTimer = ANIM_TIME;

        public E_Trail(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            startingHealth = 35 + (game.ActivePlayers() * 5);
            PointWorth = 100;
        }

        public override void SetParameters()
        {
            Texture = game.trailTex;
            startingHealth = 35 + (game.ActivePlayers() * 5);
            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            poopTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (poopTimer <= 0)
            {
                poopTimer = POOP_INTERVAL;
                EntityFactory.getInstance().makeE_TrailPoop(Position);
            }

            moveTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (moveTimer <= 0)
            {
                GoNewDir();
                // The next interval is taken from between 1500 and 2500 ms around MOVE_TIME.
                moveTimer = Game1.RandomNumber.Next(MOVE_TIME - 500, MOVE_TIME + 500);
            }

            animTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (animTimer <= 0)
            {
                if (Model == game.e_trail1)
                    model = game.e_trail2; 
                else 
                    model = game.e_trail1;
                animTimer = ANIM_TIME;
            }

            base.customUpdate(gameTime);
        }
        public override void customDraw()
        {
            // Velocity is negated here, so this model faces the opposite way from the rule
            // E_Shield and E_Zombie use.
            rotationY = (float)Math.Atan2(-Velocity.X, -Velocity.Z);
            game.DrawWithRimLight(this);
        }

        private void GoNewDir()
        {
            int newDir = Game1.RandomNumber.Next(1, 3);
            // A zero X velocity, which is also the starting state, switches to X motion. Otherwise
            // a zero Z velocity switches to Z, so each call turns the enemy a right angle. newDir
            // 1 picks the positive direction.
            if (Velocity.X == 0)
            {
                if (newDir == 1)
                    Velocity = new Vector3(MOVE_SPEED, 0, 0);
                else
                    Velocity = new Vector3(-MOVE_SPEED, 0, 0);
            }
            else if (Velocity.Z == 0)
                if (newDir == 1)
                    Velocity = new Vector3(0, 0, MOVE_SPEED);
                else
                    Velocity = new Vector3(0, 0, -MOVE_SPEED);
        }

        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            // Only a sideways push turns it. A push on Y alone, such as resting on the ground,
            // leaves the direction unchanged.
            if (adjVector.X != 0 || adjVector.Z != 0)
                GoNewDir();
            base.onCollision(other, adjVector);
        }

        public override void Die(PlayerIndex pIndex)
        {
            game.playSound("pluckyDie");
            base.Die(pIndex);
        }
    }
}
