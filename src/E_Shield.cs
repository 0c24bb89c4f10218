/*
 * Shield enemy that walks straight at its TargetPlayer while on the ground and faces its direction
 * of travel. Its health grows with the number of active players, and it is drawn with the game's
 * rim lighting.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Avatar_3D_Adventure
{
    public class E_Shield : Enemy
    {
        const int MOVE_SPEED = 3;

        public E_Shield(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            startingHealth = 8 + (game.ActivePlayers() * 2);
            PointWorth = 100;
        }

        public override void SetParameters()
        {
            Texture = game.shieldTex;
            // This is recomputed here as well as in the constructor, so a reused enemy picks up
            // the current player count. For example, three players give 8 + 6 = 14.
            startingHealth = 8 + (game.ActivePlayers() * 2);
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

            rotationY = (float)Math.Atan2(Velocity.X, Velocity.Z);
            #endregion
            base.customUpdate(gameTime);
        }
        public override void customDraw()
        {
            game.DrawWithRimLight(this);
        }
    }
}
