/*
 * Specialises the effect into a player-coloured shockwave drawn with the player highlight model.
 * It starts larger and dimmer than the base effect and fades more slowly.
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
    public class fx_Shockwave : fxObject
    {

        public fx_Shockwave(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex pIndex) :
            base(position, model, dimensions, game, pIndex)
        {
            // The base constructor has already called this class's SetParameters, so these speeds
            // replace the field defaults afterwards. Starting from 0.85 and losing 0.1 per update,
            // the shockwave lasts about nine updates.
            FadeSpeed = .1f;
            ScaleSpeed = 1.1f;
        }

        public override void SetParameters(PlayerIndex Owner)
        {
            model = game.PlayerHilightModel;
            
            Alive = true;
            Opacity = 0.85f;
            Scale = 1.85f;
            if (Owner == PlayerIndex.One)
                Texture = game.bullet_1;
            else if (Owner == PlayerIndex.Two)
                Texture = game.bullet_2;
            else if (Owner == PlayerIndex.Three)
                Texture = game.bullet_3;
            else
                Texture = game.bullet_4;
        }
    }
}
