/*
 * Short-lived, invisible player projectile that damages enemies it overlaps. Each update it tests
 * active entities for overlap, moves by its clamped velocity, then tests level entities, and
 * counts its lifetime down in milliseconds until it marks itself dead. SetParameters must be
 * called when a bullet is reused so that countdown restarts. All damage is decided in onCollision,
 * which filters by the other entity's type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class Bullet_Explosion : PlayerBullet
    {
        //tunnable parameters
        private const int LIFE_SPAN = 40;

        /// <summary>
        /// Remaining life in milliseconds, since customUpdate subtracts
        /// ElapsedGameTime.Milliseconds; at 16 ms per update the 40 ms span goes 40, 24, 8, -8, so
        /// the bullet dies on its third update.
        /// </summary>
        private float lifeTimer = LIFE_SPAN;

        public Bullet_Explosion(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex)
            : base(position, model, dimensions, game, pIndex)
        {
            Weight = 0;
        }

        public override void SetParameters(Vector3 velocity, PlayerIndex pIndex)
        {
            // Reset before handing velocity and owner to the base so a recycled bullet gets a full
            // span again.
            lifeTimer = LIFE_SPAN;
            base.SetParameters(velocity, pIndex);
        }

        public override void customUpdate(GameTime gameTime)
        {
            foreach (Entity3D other in EntityFactory.GetActiveEntities())
            {
                // Active entities are tested before the move and level entities after it, so level
                // geometry sees the bullet's new position.
                Vector3 adjVector = checkForCollisions(other);
                if (adjVector != Vector3.Zero) onCollision(other, adjVector);
            }

            // Vertical speed is held within -15 to 15 before moving.
            if (velocity.Y > 15)
                velocity.Y = 15;
            else if (velocity.Y < -15)
                velocity.Y = -15;

            Move(Velocity);

            foreach (Entity3D other in EntityFactory.GetLevelEntities())
            {
                Vector3 adjVector = checkForCollisions(other);
                if (adjVector != Vector3.Zero) onCollision(other, adjVector);
            }

            lifeTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (lifeTimer <= 0)
                Alive = false;
        }

        public override void customDraw()
        {
        }

        /// <summary>
        /// Entities that are neither filtered out below nor enemies fall through with no effect.
        /// </summary>
        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            //don't interact with your own powerups
            if (other is Player || other is PlayerBullet || other is Powerup)
                return;

            //trail poop = immune
            if (other is Enemy)
            {
                // Trail poop takes no damage at all.
                if (other is E_TrailPoop)
                {
                }
                //shield clips are weaker
                else if (other is E_Shield)
                {
                    //the angle the poop hits towards matters
                    //all shield clips are free-floating
                    Vector2 enemyMove = new Vector2(other.Velocity.X, other.Velocity.Z);
                    // Only the XZ plane counts; after normalizing, the dot product is the cosine
                    // of the angle between the two headings. Example: shield moving (1,0) and
                    // bullet moving (1,1) give about 0.707, above 0.2, so 10 damage; an angle over
                    // about 78 degrees, including head-on, deals none.
                    Vector2 poopMove = new Vector2(Velocity.X, Velocity.Z);

                    //normalize
                    enemyMove.Normalize();
                    poopMove.Normalize();

                    float dot = Vector2.Dot(enemyMove, poopMove);

                    //if the enemy is moving towards the poop
                    if(dot > 0.2f)
                        ((Enemy)other).TakeDamage(10, Owner);
                }
                else
                {
                    ((Enemy)other).TakeDamage(10, Owner);
                }
            }
        }
    }
}
