/*
 * Drives one avatar player in the arena. The player reads its own gamepad to move, aim and fire,
 * keeps itself inside a square arena, and resolves collisions with active entities and the other
 * joined players. Weapon type and ammo are coupled through their property setters: changing type
 * empties ammo, ammo is capped per type, and running out falls back to the normal weapon. Enemy
 * contact costs a life and grants a short invincibility. Drawing covers the avatar model with a
 * coloured rim-light marker, and a HUD panel in a fixed screen corner per controller.
 */
#region User usings

#endregion

#region System usings
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using CustomAvatarAnimation;
#endregion

namespace Avatar_3D_Adventure
{
    public class Player : Entity3D
    {
        #region MOVEMENT CONSTANTS
        /// <summary>
        /// JUMP_POWER also caps upward speed in customUpdate and sets the height of the rim-light
        /// marker in customDraw.
        /// </summary>
        private const float JUMP_POWER = 10f;
        private const int MOVE_SPEED = 5;
        private const int TERMINAL_VELOCITY = 10;
        #endregion

        #region SHOT CONSTANTS
        /// <summary>
        /// Speeds are the length of the shot's velocity vector. REST values are the cooldown in
        /// milliseconds before the next shot. PACK is ammo gained per pickup, and MAX is the ammo
        /// cap used both by the Ammo setter and by the HUD bar.
        /// </summary>
        private const int SHOT_SPEED_NORMAL = 12;
        private const int SHOT_REST_NORMAL = 200;

        private const int SHOT_SPEED_RAPID = 15;
        private const int SHOT_REST_RAPID = 100;
        private const int SHOT_PACK_RAPID = 30;
        private const int SHOT_MAX_RAPID = 100;

        private const int SHOT_SPEED_SPREAD = 10;
        private const int SHOT_REST_SPREAD = 200;
        private const int SHOT_PACK_SPREAD = 15;
        private const int SHOT_MAX_SPREAD = 40;

        private const int SHOT_SPEED_SPLASH = 10;
        private const int SHOT_REST_SPLASH = 350;
        private const int SHOT_PACK_SPLASH = 5;
        private const int SHOT_MAX_SPLASH = 15;
        #endregion

        #region vars
        public PlayerIndex ControllingPlayer;
        public Texture2D AvatarPic;

        public SpriteFont hudFont;

        /// <summary>
        /// Set each update from the active custom clip. It stays null until the first update, which
        /// makes customDraw use the preset animation instead.
        /// </summary>
        private IList<Matrix> currentBoneTransforms;
        private AnimationType currentAnimation;

        public AvatarRenderer AvatarModel;
        public AvatarAnimation AvatarAnimation;
        private AvatarDescription avatarDescription;

        private GamePadState gamePadState;
        public GamePadState previousGamePadState;

        public int Lives = 3;
        public float invincibleTimer = 0f;

        public int Score = 0;
        public int Health = 100;

        public bool InGame = false;
        public string PlayerName = "";

        /// <summary>
        /// Indexed by (int)AnimationType, so any AnimationType value used here must be below 5 and
        /// have a loaded player.
        /// </summary>
        private CustomAvatarAnimationPlayer[] customAnimations = new CustomAvatarAnimationPlayer[5];
        private AvatarExpression customExpression = new AvatarExpression();
        private Vector3 animAdjVector = new Vector3(0, 0, 0);

        /// <summary>
        /// Both timers count down in milliseconds, and 0 means idle. shotTimer must reach exactly 0
        /// before another shot can fire.
        /// </summary>
        private float rumbleTimer = 0f;
        private float shotTimer = 0f;

        /// <summary>
        /// Set through the Ammo property so the cap and the fallback to Normal apply.
        /// </summary>
        private int ammo = 0;
        private WeaponType weaponType = WeaponType.Splash;
        #endregion

        #region accessors

        public AnimationType CurrentAnimation
        {
            get { return currentAnimation; }
            set
            {
                // Every assignment rewinds the chosen clip, even when it is the current one.
                // customUpdate relies on this to restart a finished clip.
                customAnimations[(int)value].CurrentPosition = TimeSpan.Zero;
                
                currentAnimation = value; 
            }
        }

        public int Ammo { get { return ammo; }
            // Clamps to the current weapon's maximum, then drops to Normal at zero or below. For
            // example, Rapid at 90 plus 30 becomes 100, and Splash at 1 minus 1 becomes 0 with the
            // weapon switched to Normal.
            set
            {
                ammo = value;

                if (WeaponType == WeaponType.Rapid)
                {
                    if (ammo > SHOT_MAX_RAPID)
                        ammo = SHOT_MAX_RAPID;
                }
                else if (WeaponType == WeaponType.Splash)
                {
                    if (ammo > SHOT_MAX_SPLASH)
                        ammo = SHOT_MAX_SPLASH;
                }
                else if (WeaponType == WeaponType.Spread)
                {
                    if (ammo > SHOT_MAX_SPREAD)
                        ammo = SHOT_MAX_SPREAD;
                }

                if (ammo <= 0)
                {
                    weaponType = WeaponType.Normal;
                    ammo = 0;
                }
            } }
        public WeaponType WeaponType
        {
            get { return weaponType; }
            // A real change first empties ammo, which also sets the field to Normal through the
            // Ammo setter, and only then stores the new type. Setting the same type keeps the
            // current ammo.
            set
            {
                if (value != weaponType)
                {
                    Ammo = 0;
                }

                weaponType = value;
            }
        }

        #endregion

        #region constructor

        public Player(Vector3 position, Model model, Vector3 dimensions, Game1 game, PlayerIndex controllingPlayer)
            : base(position, model, dimensions, game)
        {
            // A random avatar is used until RefreshAvatarModel can load the signed-in gamer's own.
            avatarDescription = AvatarDescription.CreateRandom();
            AvatarModel = new AvatarRenderer(avatarDescription);
            AvatarAnimation = new AvatarAnimation(AvatarAnimationPreset.Clap);
            customLoadContent();

            ControllingPlayer = controllingPlayer;

            Weight = 1.0f;
        }

        #endregion

        #region load, draw, update

        private void customLoadContent()
        {
            CustomAvatarAnimationData original = game.Content.Load<CustomAvatarAnimationData>("Animations/Run");
            customAnimations[(int)AnimationType.Run] = new CustomAvatarAnimationPlayer(original.Name, original.Length, original.Keyframes);

            original = game.Content.Load<CustomAvatarAnimationData>("Animations/Idle");
            customAnimations[(int)AnimationType.Idle] = new CustomAvatarAnimationPlayer(original.Name, original.Length, original.Keyframes);

            original = game.Content.Load<CustomAvatarAnimationData>("Animations/Idle");
            // The Jump slot is filled from the same Idle clip asset as the Idle slot.
            customAnimations[(int)AnimationType.Jump] = new CustomAvatarAnimationPlayer(original.Name, original.Length, original.Keyframes); //PLACEHOLDER

            // Assigned after the array is filled, because the setter rewinds the clip in that
            // slot.
            CurrentAnimation = AnimationType.Run;

            hudFont = game.Content.Load<SpriteFont>("HUDFont");
        }

        public override void customUpdate(GameTime gameTime)
        {
            // Dead players skip timers, input, collisions and the base update entirely.
            if (!Alive)
                return;

            //rumble
            if (rumbleTimer > 0)
            {
                rumbleTimer -= gameTime.ElapsedGameTime.Milliseconds;

                if (rumbleTimer <= 0)
                {
                    // Stops the vibration started by RumbleController once its duration has
                    // elapsed.
                    GamePad.SetVibration(ControllingPlayer, 0, 0);
                    rumbleTimer = 0;
                }
            }

            //Weapon timer
            if (shotTimer > 0)
            {
                shotTimer -= gameTime.ElapsedGameTime.Milliseconds;

                if (shotTimer <= 0)
                {
                    shotTimer = 0;
                }
            }

            //Clamp to arena
            if (position.X > 500) { Teleport(new Vector3(500, position.Y, position.Z)); }
            else if (position.X < -500) { Teleport(new Vector3(-500, position.Y, position.Z)); }

            if (position.Z > 500) { Teleport(new Vector3(position.X, position.Y, 500)); }
            else if (position.Z < -500) { Teleport(new Vector3(position.X, position.Y, -500)); }

            //Invincibility time
            if (invincibleTimer > 0)
            {
                invincibleTimer -= gameTime.ElapsedGameTime.Milliseconds;

                if (invincibleTimer <= 0)
                {
                    invincibleTimer = 0;
                }
            }

            // Circular dead zone means a resting stick reads exactly zero, which the movement and
            // animation tests below compare against.
            gamePadState = GamePad.GetState(ControllingPlayer, GamePadDeadZone.Circular);

            if (gamePadState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start != ButtonState.Pressed)
            {
                // Giving the pause state this pad state in this controller's slot makes it see
                // Start as already held. Its menu also opens on item 0.
                game.ChangeGameState(GameState_Pause.GetInstance(game));
                GameState_Pause.GetInstance(game).selectedItem = 0;
                GameState_Pause.GetInstance(game).pgps[(int)ControllingPlayer] = gamePadState;
            }

            //set the translation
            Vector3 translation = Vector3.Zero;
            Vector2 thumbVector;

            if (gamePadState.ThumbSticks.Left != Vector2.Zero)
            {
                // Stick deflection scales speed, so a full push moves 5 units. Stick Y is negated
                // into Z: pushing up (0,1) gives translation (0,0,-5).
                thumbVector = gamePadState.ThumbSticks.Left * MOVE_SPEED;

                translation = new Vector3(thumbVector.X, 0.0f, -thumbVector.Y); //Set the input vector according to the left thumbstick

                Move(translation);

                // Atan2(x, y) measures facing from stick-up. For example, (0,1) gives 0 and (1,0)
                // gives π/2.
                rotationY = (float)Math.Atan2(thumbVector.X, thumbVector.Y);
            }

            // The right stick needs at least 0.4 deflection to aim. Its facing overrides the one
            // set by the left stick this update.
            if (gamePadState.ThumbSticks.Right.Length() >= 0.4f)
            {
                thumbVector = gamePadState.ThumbSticks.Right;

                rotationY = (float)Math.Atan2(thumbVector.X, thumbVector.Y);

                if (shotTimer == 0)
                {
                    // translation is passed so each bullet can cancel the player's movement from
                    // this update.
                    fireBullet(thumbVector, translation);
                }
            }

            previousGamePadState = gamePadState;

            // Vertical speed is held within -10..10.
            if (Velocity.Y > JUMP_POWER) velocity.Y = JUMP_POWER;
            else if (Velocity.Y < -TERMINAL_VELOCITY) velocity.Y = -TERMINAL_VELOCITY;

            //Check collisions against "good" objects
            Vector3 response;
            // Each collision test returns a non-zero push vector only on contact. onCollision
            // decides whether that push is applied.
            foreach (Entity3D entity in EntityFactory.GetActiveEntities())
            {
                response = checkForCollisions(entity);
                if (response != Vector3.Zero) onCollision(entity, response);
            }

            //Check collisions against other players
            if (Game1.Player1.InGame && Game1.Player1.Alive)
            {
                response = checkForCollisions(Game1.Player1);
                if (response != Vector3.Zero) onCollision(Game1.Player1, response);
            }
            if (Game1.Player2.InGame && Game1.Player2.Alive)
            {
                response = checkForCollisions(Game1.Player2);
                if (response != Vector3.Zero) onCollision(Game1.Player2, response);
            }
            if (Game1.Player3.InGame && Game1.Player3.Alive)
            {
                response = checkForCollisions(Game1.Player3);
                if (response != Vector3.Zero) onCollision(Game1.Player3, response);
            }
            if (Game1.Player4.InGame && Game1.Player4.Alive)
            {
                response = checkForCollisions(Game1.Player4);
                if (response != Vector3.Zero) onCollision(Game1.Player4, response);
            }

            bool animDone = false;

            // The guards matter because assigning CurrentAnimation rewinds the clip; assigning it
            // every frame would freeze it on its first frame.
            if (gamePadState.ThumbSticks.Left != Vector2.Zero)
            {
                if (CurrentAnimation != AnimationType.Run)
                    CurrentAnimation = AnimationType.Run;
            }
            else
            {
                if (CurrentAnimation != AnimationType.Jump)
                    CurrentAnimation = AnimationType.Jump;
            }

            // The custom clip is advanced by the frame's elapsed time, and its bone pose is kept
            // for customDraw.
            customAnimations[(int)CurrentAnimation].Update(gameTime.ElapsedGameTime, true);
            currentBoneTransforms = customAnimations[(int)CurrentAnimation].BoneTransforms;

            // When the clip sits exactly at its length, reassigning the same value rewinds it to
            // the start.
            if (customAnimations[(int)CurrentAnimation].CurrentPosition == customAnimations[(int)CurrentAnimation].Length) { animDone = true; }

            if (animDone)
            {
                CurrentAnimation = CurrentAnimation;
            }

            // The base update runs last, after velocity clamping and collision responses.
            base.customUpdate(gameTime);
        }

        /// <summary>
        /// translation is this update's movement; moving each bullet by its negative cancels the
        /// step the player just took.
        /// </summary>
        private void fireBullet(Vector2 shotVector, Vector3 translation)
        {
            // Each branch normalises the aim to a fixed speed, so stick strength beyond 0.4 does
            // not change bullet speed. Stick Y maps to -Z as in movement.
            if (WeaponType == WeaponType.Normal)
            {
                shotVector.Normalize();
                shotVector *= SHOT_SPEED_NORMAL;

                Bullet_Normal bullet = EntityFactory.getInstance().makePlayerBullet_Normal(position, new Vector3(shotVector.X, 0, -shotVector.Y), ControllingPlayer);
                bullet.Move(-translation);

                shotTimer = SHOT_REST_NORMAL;

                game.playSound("fire");
            }
            else if (WeaponType == WeaponType.Rapid)
            {
                shotVector.Normalize();
                shotVector *= SHOT_SPEED_RAPID;

                Bullet_Rapid bullet = EntityFactory.getInstance().makePlayerBullet_Rapid(position, new Vector3(shotVector.X, 0, -shotVector.Y), ControllingPlayer);
                bullet.Move(-translation);

                shotTimer = SHOT_REST_RAPID;

                // Uses the Ammo setter: when the last round is spent, the weapon falls back to
                // Normal.
                Ammo -= 1; if (Ammo <= 0) WeaponType = WeaponType.Normal;

                game.playSound("fire");
            }
            else if (WeaponType == WeaponType.Spread)
            {
                shotVector.Normalize();
                shotVector *= SHOT_SPEED_SPREAD;

                Bullet_Spread bullet = EntityFactory.getInstance().makePlayerBullet_Spread(position, new Vector3(shotVector.X, 0, -shotVector.Y), ControllingPlayer);
                bullet.Move(-translation);

                // The two side bullets are copies of the main shot rotated by ±10 × 0.01745329 ≈
                // 0.175 radians (about 10 degrees). One spread shot fires three bullets but uses
                // one ammo.
                Vector2 tempRotateShot = new Vector2(shotVector.X, shotVector.Y);
                tempRotateShot = Vector2.Transform(tempRotateShot, Matrix.CreateRotationZ(10f * 0.01745329f));
                Bullet_Spread bullet2 = EntityFactory.getInstance().makePlayerBullet_Spread(position, new Vector3(tempRotateShot.X, 0, -tempRotateShot.Y), ControllingPlayer);
                bullet2.Move(-translation);

                tempRotateShot = new Vector2(shotVector.X, shotVector.Y);
                tempRotateShot = Vector2.Transform(tempRotateShot, Matrix.CreateRotationZ(10f * -0.01745329f));
                Bullet_Spread bullet3 = EntityFactory.getInstance().makePlayerBullet_Spread(position, new Vector3(tempRotateShot.X, 0, -tempRotateShot.Y), ControllingPlayer);
                bullet3.Move(-translation);

                shotTimer = SHOT_REST_SPREAD;

                Ammo -= 1; if (Ammo <= 0) WeaponType = WeaponType.Normal;

                game.playSound("fireSpread");
            }
            else if (WeaponType == WeaponType.Splash)
            {
                shotVector.Normalize();
                shotVector *= SHOT_SPEED_SPLASH;

                // The Splash weapon fires the bullet built by the rocket factory method.
                Bullet_Splash bullet = EntityFactory.getInstance().makePlayerBullet_Rocket(position, new Vector3(shotVector.X, 0, -shotVector.Y), ControllingPlayer);
                bullet.Move(-translation);

                shotTimer = SHOT_REST_SPLASH;

                Ammo -= 1; if (Ammo <= 0) WeaponType = WeaponType.Normal;

                game.playSound("fireSplash");
            }
        }

        public void GetAmmo(WeaponType weaponType)
        {
            // The type is set before adding ammo. Picking up a different weapon discards the old
            // ammo, while picking up the same one stacks up to its cap. For example, Rapid at 50
            // picking up Spread gives Spread at 15.
            WeaponType = weaponType;
            game.playSound("buyWeapon");

            if (weaponType == WeaponType.Rapid)
            {
                Ammo += SHOT_PACK_RAPID;
            }
            else if (weaponType == WeaponType.Splash)
            {
                Ammo += SHOT_PACK_SPLASH;
            }
            else if (weaponType == WeaponType.Spread)
            {
                Ammo += SHOT_PACK_SPREAD;
            }
        }


        public override void customDraw()
        {
            if (!Alive)
                return;

            // Draw the avatar.
            if (ControllingPlayer == PlayerIndex.One) game.DrawWithRimLight(new Vector3(position.X, MinY + JUMP_POWER, position.Z), game.PlayerHilightModel, game.bullet_1, 0.8f);
            else if (ControllingPlayer == PlayerIndex.Two) game.DrawWithRimLight(new Vector3(position.X, MinY + JUMP_POWER, position.Z), game.PlayerHilightModel, game.bullet_2, 0.8f);
            else if (ControllingPlayer == PlayerIndex.Three) game.DrawWithRimLight(new Vector3(position.X, MinY + JUMP_POWER, position.Z), game.PlayerHilightModel, game.bullet_3, 0.8f);
            else if (ControllingPlayer == PlayerIndex.Four) game.DrawWithRimLight(new Vector3(position.X, MinY + JUMP_POWER, position.Z), game.PlayerHilightModel, game.bullet_4, 0.8f);

            // The world matrix is built as scale, then rotate, then translate. Rotation is negated
            // to match the Atan2 facing computed from the sticks.
            AvatarModel.World = Matrix.CreateScale(45) * Matrix.CreateRotationY(-rotationY) * Matrix.CreateTranslation(position + new Vector3(0, 0, 0));
            AvatarModel.Projection = Game1.Camera.ProjectionMatrix;
            AvatarModel.View = Game1.Camera.ViewMatrix;

            // Before the first update has set a custom pose, the preset clap animation from the
            // constructor is drawn.
            if (currentBoneTransforms != null)
                AvatarModel.Draw(currentBoneTransforms, customExpression);
            else
                AvatarModel.Draw(AvatarAnimation.BoneTransforms, AvatarAnimation.Expression);
        }

        public void DrawOtherStuff(SpriteBatch spriteBatch)
        {
            Vector2 displayPosition;
            Color color;

            // Each controller gets its own HUD corner and tint. Anything other than players one to
            // three uses the bottom-right slot.
            if (ControllingPlayer == PlayerIndex.One)
            {
                displayPosition = new Vector2(126, 70);
                color = Color.Yellow;
            }
            else if (ControllingPlayer == PlayerIndex.Two)
            {
                displayPosition = new Vector2(890, 70);
                color = Color.Blue;
            }
            else if (ControllingPlayer == PlayerIndex.Three)
            {
                displayPosition = new Vector2(126, 573);
                color = Color.Red;
            }
            else
            {
                displayPosition = new Vector2(890, 573);
                color = Color.Green;
            }

            spriteBatch.Draw(game.HUD, displayPosition, color);

            if (AvatarPic != null)
                spriteBatch.Draw(AvatarPic, displayPosition + new Vector2(6, 4), Color.White);

            // Each string is drawn twice, first in black 2 pixels lower-right and then in white,
            // which gives a drop shadow.
            game.DrawStringCentered(hudFont, Score.ToString(), displayPosition + new Vector2(165, 27), Color.Black);
            game.DrawStringCentered(hudFont, Score.ToString(), displayPosition + new Vector2(163, 25), Color.White);

            // Lives appear only in single-player games. The two black copies at ±3 pixels outline
            // the white text.
            if (game.ActivePlayers() == 1)
            {
                game.DrawStringCentered(hudFont, "x" + Lives.ToString(), displayPosition + new Vector2(59, 54), Color.Black);
                game.DrawStringCentered(hudFont, "x" + Lives.ToString(), displayPosition + new Vector2(65, 60), Color.Black);
                game.DrawStringCentered(hudFont, "x" + Lives.ToString(), displayPosition + new Vector2(62, 57), Color.White);
            }

            //Draw weapon bar
            if (WeaponType != WeaponType.Normal)
            {
                if (WeaponType == WeaponType.Rapid)
                {
                    // Bar width is ammo over the weapon's cap times 178 pixels. For example, Rapid
                    // at 50 of 100 is 89 pixels wide.
                    spriteBatch.Draw(game.Empty, new Rectangle((int)displayPosition.X + 75, (int)displayPosition.Y + 48, (int)((Ammo / (float)SHOT_MAX_RAPID) * 178), 19), new Color(Color.White, (byte)175));
                }
                else if (WeaponType == WeaponType.Spread)
                {
                    spriteBatch.Draw(game.Empty, new Rectangle((int)displayPosition.X + 75, (int)displayPosition.Y + 48, (int)((Ammo / (float)SHOT_MAX_SPREAD) * 178), 19), new Color(Color.White, (byte)175));
                }
                else if (WeaponType == WeaponType.Splash)
                {
                    spriteBatch.Draw(game.Empty, new Rectangle((int)displayPosition.X + 75, (int)displayPosition.Y + 48, (int)((Ammo / (float)SHOT_MAX_SPLASH) * 178), 19), new Color(Color.White, (byte)175));
                }
            }
        }

        #endregion

        #region collision

        protected override void onCollision(Entity3D other, Vector3 adjVector)
        {
            if (!Alive)
                return;

            if (other == this) //Never collide with ourselves
                return;

            // Player bullets and details pass through without any push-back.
            if (other is PlayerBullet || other is Detail) //We can't touch our own bullets or a detail
                return;

            if (other is Enemy)
            {
                // While invincibleTimer runs, enemy contact costs nothing and pushes nothing.
                if (invincibleTimer > 0)
                    return; //Still can't touch the enemies while invincible

                game.playSound("splashBoom");
                game.playSound("pluckyDie");

                Lives--;

                // The last life kills the player. Otherwise 1500 ms of invincibility stops the
                // same enemy from draining several lives on consecutive frames.
                if (Lives <= 0)
                {
                    Alive = false;
                }
                else
                {
                    invincibleTimer = 1500f;
                }

                // Two impact effects and a shockwave spawn at the hit position with growing
                // scales.
                fxObject eObject = EntityFactory.getInstance().makeFX_Impact(position, ControllingPlayer);
                eObject.Scale = 1.5f;

                fxObject eObject2 = EntityFactory.getInstance().makeFX_Impact(position, ControllingPlayer);
                eObject2.Scale = 1.75f;

                fxObject eObject3 = EntityFactory.getInstance().makeFX_Shockwave(position, ControllingPlayer);
                eObject3.Scale = 2.0f;

                // Returning before base.onCollision means enemy contact never pushes the player.
                return; //So we don't use that adjVector
            }
            else if (other is Powerup)
            {
                Powerup power = (Powerup)other;
                GetAmmo(power.weaponType);

                // The powerup is marked dead so it is collected once, and the push-back still
                // applies below.
                power.Alive = false;
            }

            base.onCollision(other, adjVector);
        }

        /// <summary>
        /// Only score and health are restored. Lives, weapon, ammo and timers keep their values.
        /// </summary>
        public override void Reset()
        {
            Score = 0;
            Health = 100;
        }

        #endregion

        public void RefreshAvatarModel()
        {
            // The lookup uses this player's controller. With no signed-in gamer there, a guest
            // name and no picture are used.
            SignedInGamer gamer = Gamer.SignedInGamers[ControllingPlayer];

            if (gamer != null)
            {
                PlayerName = gamer.Gamertag;
                AvatarPic = gamer.GetProfile().GamerPicture;
            }
            else
            {
                PlayerName = "Guest";
                AvatarPic = null;
            }

            // A random avatar is used when there is no gamer or no valid avatar description. This
            // also happens on each refresh, so a guest's look changes each time.
            if (gamer != null && gamer.Avatar != null && gamer.Avatar.IsValid) //Otherwise fall back to a random avatar
            {
                AvatarModel = new AvatarRenderer(gamer.Avatar);
            }
            else
            {
                avatarDescription = AvatarDescription.CreateRandom();
                AvatarModel = new AvatarRenderer(avatarDescription);
            }

            // A player who has not joined shows "---" whatever the sign-in state.
            if (!InGame)
                PlayerName = "---";
        }

        public void RumbleController(float leftLowMotor, float rightHighMotor, float rumbleTime)
        {
            // Motor strengths are clamped to the 0..1 range. rumbleTime is in milliseconds and is
            // counted down in customUpdate, which turns the motors off when it runs out.
            leftLowMotor = MathHelper.Clamp(leftLowMotor, 0.0f, 1.0f);
            rightHighMotor = MathHelper.Clamp(rightHighMotor, 0.0f, 1.0f);

            GamePad.SetVibration(ControllingPlayer, leftLowMotor, rightHighMotor);
            rumbleTimer = rumbleTime;
        }
    }
}
