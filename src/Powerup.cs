/*
 * Implements a weapon pickup that spins in place and fades away if not collected. SetParameters
 * readies it for a weapon type, choosing the matching model and the shared powerup texture. Each
 * update lowers opacity and, while any remains, runs the base physics. With Weight 0 and an empty
 * onCollision, it feels no gravity and is never pushed by level geometry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Avatar_3D_Adventure
{
    public class Powerup : Entity3D
    {
        const float FADE_SPEED = .001f;
        public WeaponType weaponType = WeaponType.Normal;
        protected int ammoAmount = 10;

        public Powerup(Vector3 position, Model model, Vector3 dimensions, Game1 game) :
            base(position, model, dimensions, game)
        {
            // This virtual hook runs from the constructor, before any subclass constructor body.
            customLoadContent();
            Weight = 0;
        }
        public virtual void customLoadContent() { }

        public virtual void SetParameters(WeaponType weaponType)
        {
            Alive = true;
            Opacity = 1f;
            // WeaponType.Normal matches none of the branches below, so for it the current model is
            // kept.
            this.weaponType = weaponType;

            // Set up the powerup
            if (weaponType == WeaponType.Rapid)
            {
                model = game.p_rapid;
            }
            else if (weaponType == WeaponType.Splash)
            {
                model = game.p_splash;
            }
            else if (weaponType == WeaponType.Spread)
            {
                model = game.p_spread;
            }

            Texture = game.p_tex;
        }

        public override void customUpdate(GameTime gameTime)
        {
            // At 0.001 per update, a fresh powerup fades out after about 1000 updates.
            Opacity -= FADE_SPEED;
            if (Opacity <= 0)
            {
                Opacity = 0;
                Alive = false;
            }
            else
            {
                rotationY += 0.01f;
                base.customUpdate(gameTime);
            }
        }

        public override void customDraw()
        {
            game.TestDraw(Model, Position, rotationY);
        }

        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
        }
    }
}
