/*
 * Drives a tank enemy that alternates between idling and charging at a player. While idle it
 * counts down WAIT_TIME ms and bleeds off velocity; when the timer runs out it picks a target with
 * GetNewTarget and charges for CHARGE_TIME ms, re-aiming only during the early part of the charge,
 * then goes back to idling. SetParameters restores the timer, flag and charge vector, so a pooled
 * tank starts the cycle fresh each time the factory hands it out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class E_Tank : Enemy
    {
        private const int MOVE_SPEED = 6;
        private const int WAIT_TIME = 2000;

        private const int CHARGE_TIME = 1750;
        private bool charging = false;
        private float timer = WAIT_TIME;

        private Vector3 chargeVect = Vector3.Zero;

        public E_Tank(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            // Health scales with the player count, 20 per active player: with two players a tank
            // starts at 140.
            startingHealth = 100 + game.ActivePlayers()*20;
            PointWorth = 150;
        }

        public override void SetParameters()
        {
            charging = false;
            timer = WAIT_TIME;
            chargeVect = Vector3.Zero;
            Texture = game.tankTex;
            // Recomputed on every reuse because the constructor runs only once per pooled
            // instance.
            startingHealth = 100 + game.ActivePlayers() * 20;
            base.SetParameters();
        }

        #region Update/Draw
        public override void customUpdate(GameTime gameTime)
        {
            if (!charging)
            {
                timer -= gameTime.ElapsedGameTime.Milliseconds;
                if (timer <= 0f){
                    //Start charging
                    charging = true;
                    timer = CHARGE_TIME;
                    GetNewTarget();
                }

                #region Slow down yourself
                // Each idle update cuts X and Z speed by 0.2 toward zero and clamps so it never
                // crosses zero; from a full charge speed of 6 this takes 30 updates.
                if (Velocity.X != 0f)
                {
                    if (Velocity.X > 0f) { velocity.X -= 0.2f; if (Velocity.X <= 0f) velocity.X = 0f; }
                    else if (Velocity.X < 0f) { velocity.X += 0.2f; if (Velocity.X >= 0f) velocity.X = 0f; }
                }
                if (Velocity.Z != 0f)
                {
                    if (Velocity.Z > 0f) { velocity.Z -= 0.2f; if (Velocity.Z <= 0f) velocity.Z = 0f; }
                    else if (Velocity.Z < 0f) { velocity.Z += 0.2f; if (Velocity.Z >= 0f) velocity.Z = 0f; }
                }
                #endregion
            }
            else
            {
                timer -= gameTime.ElapsedGameTime.Milliseconds;
                if (timer <= 0f)
                {
                    // The last chargeVect is still applied below on this update; the idle branch
                    // then decays it.
                    charging = false;
                    timer = WAIT_TIME;
                } else if (timer > WAIT_TIME/2)//Calculate charge
                {
                    // Aiming happens only while more than WAIT_TIME/2 = 1000 ms of the 1750 ms
                    // charge remain, so the tank tracks its target for the first 750 ms and holds
                    // that direction for the final 1000 ms.
                    chargeVect = TargetPlayer.Position - Position;
                    chargeVect.Normalize();
                    chargeVect *= MOVE_SPEED;
                }

                // Set on every charging update, including the one where the charge ends, so the
                // tank keeps its last charge velocity until the idle branch slows it.
                Velocity = chargeVect;
            }

            //Face move direction
            rotationY = (float)Math.Atan2(Velocity.X, Velocity.Z);
            // The facing computed just above comes from Velocity before the base update runs; once
            // the tank has fully stopped, Math.Atan2(0, 0) returns 0, so it turns to that heading.
            base.customUpdate(gameTime);
        }

        #region Draw
        public override void customDraw()
        {
            game.DrawWithRimLight(this);
        }
        #endregion

        #endregion
    }
}
