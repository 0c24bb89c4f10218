/*
 * Gives player bullets their shared behavior: each update a bullet tests itself against every
 * alive enemy and pooled bullet, spins, then runs the base update. SetParameters readies a pooled
 * bullet for reuse with a velocity, a facing and an owner-specific texture. On hitting an enemy,
 * onCollision applies damage, plays a sound, spawns an impact effect and, for the rocket type, an
 * explosion, then marks the bullet dead so the factory can hand it out again.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Avatar_3D_Adventure
{
    public class PlayerBullet : Entity3D
    {
        /// <summary>
        /// Player credited with the damage; it also picks the texture and the owner of spawned
        /// effects.
        /// </summary>
        public PlayerIndex Owner;

        public PlayerBullet(Vector3 position, Model model, Vector3 dimensions, 
            Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game)
        {
            Owner = pIndex;
        }

        public override void customUpdate(GameTime gameTime)
        {
            // The list is a fresh snapshot and includes this bullet itself, which onCollision
            // ignores. The loop stops once a hit kills the bullet, so it damages at most one enemy
            // per update.
            foreach (Entity3D e in EntityFactory.GetActiveEntities())
            {
                if (!(Alive)) break;
                Vector3 adjVector = checkForCollisions(e);
                if (adjVector != Vector3.Zero) onCollision(e, adjVector);
            }

            rotationZ += 2f;
            // Wraps the spin value by a full turn so it stays bounded without a visible jump.
            if (rotationZ >= MathHelper.TwoPi) rotationZ -= MathHelper.TwoPi;

            base.customUpdate(gameTime);
        }

        public override void customDraw()
        {
            game.DrawWithRimLight(this, 0.8f);
        }

        public virtual void SetParameters(Vector3 velocity, PlayerIndex pIndex)
        {
            Alive = true;
            Velocity = velocity;
            // Facing uses the negated velocity: a bullet moving along +X gets rotationY of -Pi/2.
            rotationY = (float)Math.Atan2(-Velocity.X, -Velocity.Z);
            Owner = pIndex;

            // Any owner other than One, Two or Three, including Four, gets bullet_4.
            if (Owner == PlayerIndex.One) Texture = game.bullet_1;
            else if (Owner == PlayerIndex.Two) Texture = game.bullet_2;
            else if (Owner == PlayerIndex.Three) Texture = game.bullet_3;
            else Texture = game.bullet_4;
        }

        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            // Players, other bullets, effects and powerups pass through untouched; the bullet
            // stays alive and the collision loop goes on.
            if (other is Player || other is PlayerBullet || other is fxObject || other is Powerup) return;

            else if (other is Enemy)
            {
                // Trail droppings take no damage but still stop the bullet below.
                if (other is E_TrailPoop) { }
                else if (other is E_Shield)
                {
                    // Both directions are flattened to the XZ plane and normalized, so the dot
                    // product is the cosine of the angle between them; above 0.2, within about 78
                    // degrees, the bullet travels the same way as the shield enemy and deals 10.
                    // Otherwise damage is 5 minus the player count: 3 with two players, 1 with
                    // four.
                    Vector2 otherDirection = new Vector2(other.Velocity.X, other.Velocity.Z);
                    Vector2 bulletDirection = new Vector2(Velocity.X, Velocity.Z);
                    otherDirection.Normalize();
                    bulletDirection.Normalize();
                    float dotProduct = Vector2.Dot(otherDirection, bulletDirection);

                    if (dotProduct > 0.2f)
                        ((Enemy)other).TakeDamage(10, Owner);
                    else   // A bullet that does not hit the shield from behind does less damage than usual.
                        ((Enemy)other).TakeDamage(5 - game.ActivePlayers(), Owner);
                }
                else
                {
                    ((Enemy)other).TakeDamage(10, Owner);
                }
            }

            // The rocket leaves an explosion bullet owned by the same player, a shockwave, and an
            // explosion effect raised 10 units above the hit point.
            if (this is Bullet_Splash)     //Rocket explodes!
            {
                EntityFactory.getInstance().makePlayerBullet_Explosion(Position, Owner);
                // The shockwave is always tagged with PlayerIndex.One, whoever fired.
                EntityFactory.getInstance().makeFX_Shockwave(Position, PlayerIndex.One);
                EntityFactory.getInstance().makeFX_Explosion(new Vector3(Position.X, Position.Y + 10f, Position.Z), Owner);
                game.playSound("splashBoom");
            }
            else
            {
                game.playSound("hit");
            }

            // Marking the bullet dead ends the collision loop and lets the factory reuse it for
            // its next request.
            Alive = false;
            EntityFactory.getInstance().makeFX_Impact(Position, Owner);
        }
    }
}
