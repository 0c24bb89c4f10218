/*
 * Defines a short-lived enemy that dies after 2000 ms of game time, fading out over its last 500
 * ms and drawing with rim lighting.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatar_3D_Adventure
{
    public class E_TrailPoop : Enemy
    {
        private const int LIFE_SPAN = 2000;
        private float lifeTimer = LIFE_SPAN;

        public E_TrailPoop(Vector3 position, Model model, Vector3 dimensions, Game1 game)
            : base(position, model, dimensions, game) { startingHealth = 10; PointWorth = 50; }

        public override void SetParameters()
        {
            // Restores the full 2000 ms countdown each time parameters are set.
            lifeTimer = LIFE_SPAN;
            Texture = game.trailPoopTexture;
            base.SetParameters();
        }

        public override void customUpdate(GameTime gameTime)
        {
            lifeTimer -= gameTime.ElapsedGameTime.Milliseconds;
            if (lifeTimer <= 0)
            {
                Die();
            }
            else if (lifeTimer < 500)
            {
                // Maps the remaining 0–500 ms onto an opacity of 0.5–1.0; for example, 250 ms left
                // gives (500 + 250) / 1000 = 0.75.
                Opacity = (500 + lifeTimer) / 1000;
            }
            else Opacity = 1.0f;
            base.customUpdate(gameTime);
        }

        public override void customDraw()
        {
            game.DrawWithRimLight(this);
        }
    }
}
