/*
 * Wandering enemy that splits into four bouncing enemies when killed. SetParameters builds the
 * four children ahead of time and keeps them, and Die revives them at the splitter's position and
 * adds them to the enemy list. Between those, each update applies gravity, removes or teleports it
 * when it leaves the arena, moves it and bounces it off level geometry. GetNewTarget picks a flat
 * heading at a fixed speed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class E_Splitter : Enemy
    {
        //tunnable parameters
        private const int MOVE_SPEED = 2;

        /// <summary>
        /// Children made in SetParameters and released only in Die; the ±25 offsets they are built
        /// at do not last, since Die teleports all four to the splitter's position.
        /// </summary>
        private E_Bounce e1;
        private E_Bounce e2;
        private E_Bounce e3;
        private E_Bounce e4;


        public E_Splitter(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game)
        {
            startingHealth = 25;
            PointWorth = 50;
        }

        public override void SetParameters()
        {
            Texture = game.astTex;

            //generate
            e1 = EntityFactory.getInstance().makeE_SplitBounce(new Vector3(Position.X + 25, Position.Y, Position.Z - 25));
            e2 = EntityFactory.getInstance().makeE_SplitBounce(new Vector3(Position.X - 25, Position.Y, Position.Z - 25));
            e3 = EntityFactory.getInstance().makeE_SplitBounce(new Vector3(Position.X + 25, Position.Y, Position.Z + 25));
            e4 = EntityFactory.getInstance().makeE_SplitBounce(new Vector3(Position.X - 25, Position.Y, Position.Z + 25));

            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            Velocity += Game1.GRAVITY * Weight;

            // Leaving the ±750 square on X or Z only sets Alive false without calling Die, so no
            // children appear; falling below -100 puts it back at height 0 instead.
            if (Position.X > 750 || Position.X < -750 || Position.Z > 750 || Position.Z < -750)
                Alive = false;
            if (Position.Y < -100)
                Teleport(new Vector3(Position.X, 0, Position.Z));

            // Vertical speed is clamped to ±15 after gravity is added and before Move.
            if (velocity.Y > 15)
                velocity.Y = 15;
            else if (velocity.Y < -15)
                velocity.Y = -15;

            Move(Velocity);
            onGround = false;

            foreach (Entity3D other in EntityFactory.GetLevelEntities())
            {
                Vector3 adjVector = checkForCollisions(other);
                if (adjVector != Vector3.Zero) onCollision(other, adjVector);
            }
        }

        //if we hit a wall, turn around
        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            // A push-out on an axis reverses velocity on that axis, so hitting a wall along X
            // turns (2,0,1) into (-2,0,1).
            if (adjVector.X != 0)
                velocity.X *= -1;
            if (adjVector.Z != 0)
                velocity.Z *= -1;

            base.onCollision(other, adjVector);
        }

        public override void Die(PlayerIndex pIndex)
        {
            // Revived and moved before being added, so the children start where the splitter died;
            // base.Die runs last.
            e1.Alive = true;
            e2.Alive = true;
            e3.Alive = true;
            e4.Alive = true;
            e1.Teleport(Position);
            e2.Teleport(Position);
            e3.Teleport(Position);
            e4.Teleport(Position);
            
            EntityFactory.Enemies.Add(e1);
            EntityFactory.Enemies.Add(e2);
            EntityFactory.Enemies.Add(e3);
            EntityFactory.Enemies.Add(e4);

            game.playSound("rockDie");
            
            base.Die(pIndex);
        }

        //generate a new direction
        public override void GetNewTarget()
        {
            // Next's upper bound is exclusive, so each axis is -10 to 10. The all-zero pick is
            // replaced because it cannot be normalized. Example: (3,0,4) normalizes to (0.6,0,0.8)
            // and scales to (1.2,0,1.6); Y velocity becomes 0.
            Vector3 newTarget = new Vector3(Game1.RandomNumber.Next(-10, 11),
                                            0, Game1.RandomNumber.Next(-10, 11));

            if (newTarget.X == 0 && newTarget.Z == 0)
                newTarget = new Vector3(5, 0, 5);

            newTarget.Normalize();
            newTarget *= MOVE_SPEED;
            Velocity = newTarget;
        }

        public override void customDraw()
        {
            // Spins a fixed 0.03 per draw call, so spin speed follows frame rate.
            rotationY += 0.03f;
            game.DrawWithRimLight(this, 1.25f);
        }
    }    
}
