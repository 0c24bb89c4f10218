/*
 * Basic zombie enemy that chases TargetPlayer at speed 2.5 while on the ground and otherwise
 * stands still. It faces its motion and plays its death sound before the shared enemy death
 * handling.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class E_Zombie : Enemy
    {
        const float MOVE_SPEED = 2.5f;

        public E_Zombie(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            // Health is fixed at 10. Unlike the shield and trail enemies, it is not scaled by
            // player count and is not reset in SetParameters.
            startingHealth = 10;
            PointWorth = 20;
        }
       
        public override void SetParameters()
        {
            Texture = game.zombTex;
            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            #region Per-Frame Movement and Collision
            if (onGround)
            {
                Vector3 moveVel = TargetPlayer.Position - Position;
                moveVel.Normalize();
                moveVel *= MOVE_SPEED;
                Velocity = moveVel;
            }
            else
                Velocity = Vector3.Zero;

            // With zero velocity Atan2 returns 0, so an airborne zombie snaps to the default
            // facing.
            rotationY = (float)Math.Atan2(Velocity.X, Velocity.Z);
            #endregion
            base.customUpdate(gameTime);
        }
        public override void customDraw()
        {
            game.DrawWithRimLight(this);
        }

        public override void Die(PlayerIndex pIndex)
        {
            game.playSound("zombDie");
            base.Die(pIndex);
        }

    }
}
