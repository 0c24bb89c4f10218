/*
 * Provides shared enemy behaviour on top of the entity physics: health, scoring and target
 * selection. Hits go through TakeDamage, which rewards the attacker and calls Die once health is
 * used up. Die awards PointWorth, spawns a shockwave and may drop a powerup. SetParameters readies
 * an enemy and picks the nearest player, and customUpdate re-picks whenever the current target
 * dies before running the base movement and collisions.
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
    public class Enemy : Entity3D
    {
        public int Health = 10;
        protected int PointWorth = 100;

        public Player TargetPlayer = Game1.Player1;

        /// <summary>
        /// Health is restored from this value on each SetParameters call, so subclasses set it in
        /// their constructor to change an enemy's toughness.
        /// </summary>
        protected int startingHealth = 10;

        public Enemy(Vector3 position, Model model, Vector3 dimensions, Game1 game) : 
            base(position, model, dimensions, game)
        {
            Weight = 5f;
        }

        public virtual void TakeDamage(int damageAmount, PlayerIndex pIndex)
        {
            Health -= damageAmount;
            // Every hit, including the killing one, scores 10 for the attacker, so a kill totals
            // 10 plus PointWorth from Die.
            game.GetPlayer(pIndex).Score += 10;
            if (Health <= 0)
            {
                Die(pIndex);
            }
        }

        public virtual void Die(PlayerIndex pIndex)
        {
            Health = 0;
            Alive = false;
            game.GetPlayer(pIndex).Score += PointWorth;
            EntityFactory.getInstance().makeFX_TinyShockwave(Position, pIndex);
            // Powerup check
            int rand = Game1.RandomNumber.Next(0, 20);
            // Next(0, 20) gives 0 to 19, so a powerup drops on one kill in twenty on average.
            if (rand == 0)
            {
                EntityFactory.getInstance().makeRandomPowerup(Position);
            }
        }

        /// <summary>
        /// Unlike the overload above, this awards no score and spawns no shockwave or powerup.
        /// </summary>
        protected virtual void Die()
        {
            Health = 0;
            Alive = false;
        }

        public virtual void SetParameters()
        {
            Alive = true;
            Velocity = Vector3.Zero;
            Health = startingHealth;

            GetNewTarget();
        }

        public override void customUpdate(GameTime gameTime)
        {
            if (!TargetPlayer.Alive)
                GetNewTarget();
            // Call base where position is adjusted and collisions are checked
            base.customUpdate(gameTime);
        }

        public override void customDraw()
        {
            game.TestDraw(Model, Position, 0f, Dimensions);
        }

        public virtual void GetNewTarget()
        {
            // Distances are horizontal only (X and Z) and truncated to int. A player wins only by
            // being strictly closer, so ties keep the lower-numbered player: 30.9 and 30.2 both
            // become 30, and Player1 is kept. If no player is both in game and alive, TargetPlayer
            // keeps its previous value.
            int compDist = 50000;
            if (Game1.Player1.InGame && Game1.Player1.Alive)
            {
                Vector3 vDist = Game1.Player1.Position - Position;
                int dist = (int)Math.Sqrt(vDist.X * vDist.X + vDist.Z * vDist.Z);
                if (dist < compDist)
                {
                    compDist = dist;
                    TargetPlayer = Game1.Player1;
                }
            }
            if (Game1.Player2.InGame && Game1.Player2.Alive)
            {
                Vector3 vDist = Game1.Player2.Position - Position;
                int dist = (int)Math.Sqrt(vDist.X * vDist.X + vDist.Z * vDist.Z);
                if (dist < compDist)
                {
                    compDist = dist;
                    TargetPlayer = Game1.Player2;
                }
            }
            if (Game1.Player3.InGame && Game1.Player3.Alive)
            {
                Vector3 vDist = Game1.Player3.Position - Position;
                int dist = (int)Math.Sqrt(vDist.X * vDist.X + vDist.Z * vDist.Z);
                if (dist < compDist)
                {
                    compDist = dist;
                    TargetPlayer = Game1.Player3;
                }
            }
            if (Game1.Player4.InGame && Game1.Player4.Alive)
            {
                Vector3 vDist = Game1.Player4.Position - Position;
                int dist = (int)Math.Sqrt(vDist.X * vDist.X + vDist.Z * vDist.Z);
                if (dist < compDist)
                {
                    compDist = dist;
                    TargetPlayer = Game1.Player4;
                }
            }
        }
    }
}
