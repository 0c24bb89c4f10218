/*
 * Drives an enemy that chases its target player while a swinging offset, added equally to X and Z,
 * makes its path wobble diagonally. Velocity is set only while onGround from the previous physics
 * step holds. SetParameters sets the wobble texture before the base reset, and Die plays a sound
 * before the base scoring.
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
    public class E_Wobble : Enemy
    {
        const float MOVE_SPEED = 2.5f;
        const float OTHER_MAX_SPEED = 3.5f;
        const float OTHER_ROC = 0.25f;
        Vector2 otherVel = Vector2.Zero;
        float otherOff = 3.5f;
        bool goingUp = false;
        public E_Wobble(Vector3 position, Model model, Vector3 dimensions, Game1 game) :
            base(position, model, dimensions, game)
        {
            startingHealth = 10;
            PointWorth = 40;

            // Next(0, 3) yields 0, 1 or 2, so after negation the wobble starts at 0, -1 or -2.
            // Because goingUp starts false, it first swings downward.
            otherOff = Game1.RandomNumber.Next(0, 3);
            otherOff *= -1;
        }

        #region Inherited

        public override void SetParameters()
        {
            Texture = game.wobbleTex;
            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            if (onGround)
            {
                if (goingUp)
                {
                    // Steps of 0.25 overshoot each limit before turning. Starting at -2, the
                    // offset reaches -3.75 after seven grounded frames, so it swings between about
                    // -3.75 and 3.75.
                    otherOff += OTHER_ROC;
                    if (otherOff > OTHER_MAX_SPEED)
                        goingUp = !goingUp;
                }
                else
                {
                    otherOff -= OTHER_ROC;
                    if (otherOff < -OTHER_MAX_SPEED)
                        goingUp = !goingUp;
                }
                Vector3 moveVel = TargetPlayer.Position - Position;
                moveVel.Normalize();
                moveVel *= MOVE_SPEED;

                Velocity = moveVel + new Vector3(otherOff, 0, otherOff);
            }
            else
            {
                // Zeroing here leaves only the gravity the base update adds, so an airborne wobble
                // falls straight down.
                Velocity = Vector3.Zero;
            }

            base.customUpdate(gameTime);
        }

        public override void customDraw()
        {
            rotationY += 0.05f;
            game.DrawWithRimLight(this);
        }

        public override void Die(PlayerIndex pIndex)
        {
            game.playSound("splashBoom");

            base.Die(pIndex);
        }
        #endregion
    }
}
