/*
 * Checks the rules of play one at a time on the shared game: collision push-out, landing and
 * bouncing, ammo limits, bullet damage, splitting enemies, scoring and power-ups, lives and
 * invincibility, waves and breaks, spawn spacing and the camera. Most tests call entity updates
 * directly with Step rather than running frames. Alone first leaves player 1 as the only player
 * and empties the enemy pool, and Spawn adds an enemy to that pool at a chosen place. Most tests
 * that add enemies clear the pool again at their end.
 */
using System;
using System.Linq;
using Avatar_3D_Adventure;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class PlayRuleTests
    {
        /// <summary>
        /// Zero total time and an elapsed time of TicksPerSecond / 60, that is 10,000,000 / 60 =
        /// 166,666 ticks, one step at 60 steps per second.
        /// </summary>
        static readonly GameTime Step = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60));
        static EntityFactory Factory { get { return EntityFactory.getInstance(); } }

        /// <summary>Always the lowest value: every kill drops a power-up, and it is the rapid one.</summary>
        class Lowest : Random
        {
            /// <summary>
            /// Only the two-bound Next is overridden; every other Random member keeps its usual
            /// behaviour.
            /// </summary>
            public override int Next(int minValue, int maxValue) { return minValue; }
        }

        /// <summary>Player 1 alone, alive at the given place, with the pool's enemies all dead.</summary>
        static Game1 Alone(Vector3 position)
        {
            Game1 game = Play.Game;
            Game1.Player1.InGame = true;
            Game1.Player2.InGame = Game1.Player3.InGame = Game1.Player4.InGame = false;
            Game1.Player1.Alive = true;
            Game1.Player1.Teleport(position);
            // Clearing the pool keeps enemies left by earlier tests from touching player 1 or
            // being counted.
            EntityFactory.clearEnemies();
            return game;
        }

        static T Spawn<T>(T enemy, Vector3 position) where T : Enemy
        {
            EntityFactory.Enemies.Add(enemy);
            enemy.Teleport(position);
            return enemy;
        }

        [Fact]
        public void CollisionsPushOutAlongTheSmallestOverlapAndEnemiesLandAndBounce()
        {
            Game1 game = Alone(new Vector3(0, -45, -300));
            Platform a = new Platform(Vector3.Zero, game.CubeModel, new Vector3(10), game);
            Platform b = new Platform(new Vector3(8, 1, 0), game.CubeModel, new Vector3(10), game);
            Platform touching = new Platform(new Vector3(10, 0, 0), game.CubeModel, new Vector3(10), game);
            // With each cube 10 across, cubes at x 0 and x 8 overlap by 2 on x and by 9 on y, so
            // the push is along x: -2 for a and +2 for b. Cubes at 0 and 10 only touch and give no
            // push.
            Assert.Equal(new Vector3(-2, 0, 0), Utility.checkForCollisions(a, b));
            Assert.Equal(new Vector3(2, 0, 0), Utility.checkForCollisions(b, a));
            Assert.Equal(Vector3.Zero, Utility.checkForCollisions(a, touching));

            E_Zombie zombie = Factory.makeE_Zombie();
            zombie.Teleport(new Vector3(0, 0, 200));
            int steps = 0;
            // The zombie is updated until it reports onGround, at most 20 times, and it must rest
            // at y -35.
            do zombie.customUpdate(Step); while (!zombie.onGround && ++steps < 20);
            Assert.True(zombie.onGround);
            Assert.Equal(-35f, zombie.Position.Y, 3);

            E_Bounce bounce = Factory.makeE_Bounce();
            bounce.Teleport(new Vector3(490, -56, 0));
            bounce.Velocity = new Vector3(3.5f, 0, 0);
            // From x 490 moving +3.5, one step must leave it at 481 with the velocity reversed.
            bounce.customUpdate(Step);
            Assert.Equal(481f, bounce.Position.X, 3);
            Assert.Equal(-3.5f, bounce.Velocity.X);
        }

        [Fact]
        public void AmmoIsCappedAndANewWeaponStartsFromOnePack()
        {
            Play.Steps(1);
            Player player = Game1.Player4;
            player.WeaponType = WeaponType.Normal;
            // Four rapid packs are capped at 100 ammo; a different weapon replaces the current one
            // with 5 ammo for splash, and setting ammo to 0 brings back the normal weapon.
            for (int i = 0; i < 4; i++) player.GetAmmo(WeaponType.Rapid);
            Assert.Equal(100, player.Ammo);

            player.GetAmmo(WeaponType.Splash);
            Assert.Equal(WeaponType.Splash, player.WeaponType);
            Assert.Equal(5, player.Ammo);

            player.Ammo = 0;
            Assert.Equal(WeaponType.Normal, player.WeaponType);
        }

        [Fact]
        public void SpreadFiresThreeShotsForOneAmmo()
        {
            PlayTests.StartGame(1);
            Game1.Player1.GetAmmo(WeaponType.Spread);
            // The right stick held to the right fires; the first drop below 15 must be to 14, one
            // ammo for three live spread bullets.
            StandIn.Terminal.Command("rstick 1 0");
            Assert.True(Play.Until(() => Game1.Player1.Ammo < 15, 20));
            StandIn.Terminal.Command("rstick 0 0");
            Assert.Equal(14, Game1.Player1.Ammo);
            Assert.Equal(3, EntityFactory.Bullets.Count(b => b is Bullet_Spread && b.Alive));
        }

        [Fact]
        public void AShieldTakesFullDamageOnlyFromBehind()
        {
            Alone(new Vector3(0, -45, -300));
            E_Shield shield = Spawn(Factory.makeE_Shield(), new Vector3(0, -45, 300));
            shield.Health = 100;
            shield.Velocity = new Vector3(3, 0, 0);

            // The shield moves +x; a bullet travelling -x takes only 4 health (100 to 96), and one
            // travelling +x, from behind, takes 10 (96 to 86).
            Factory.makePlayerBullet_Normal(shield.Position, new Vector3(-12, 0, 0), PlayerIndex.One).customUpdate(Step);
            Assert.Equal(96, shield.Health);
            Factory.makePlayerBullet_Normal(shield.Position, new Vector3(12, 0, 0), PlayerIndex.One).customUpdate(Step);
            Assert.Equal(86, shield.Health);
            shield.Alive = false;
        }

        [Fact]
        public void ASplitterReleasesFourBouncesWhereItDies()
        {
            Alone(new Vector3(0, -45, -300));
            Vector3 where = new Vector3(100, -10, 100);
            E_Splitter splitter = Spawn(Factory.makeE_Splitter(), where);
            // After clearEnemies, the count is already 4 with only the splitter spawned.
            Assert.Equal(4, EntityFactory.HowManyActiveEnemies());

            splitter.TakeDamage(splitter.Health, PlayerIndex.One);

            Assert.False(splitter.Alive);
            Assert.Equal(4, EntityFactory.Enemies.Count(e => e is E_Bounce && e.Alive && e.Position == where));
            EntityFactory.clearEnemies();
        }

        [Fact]
        public void ARocketsBlastHurtsAroundItButSparesTrailDroppings()
        {
            Alone(new Vector3(0, -45, -300));
            Vector3 where = new Vector3(-200, -35, 200);
            E_TrailPoop dropping = Factory.makeE_TrailPoop(where);
            E_Zombie hit = Spawn(Factory.makeE_Zombie(), where);
            E_Zombie near = Spawn(Factory.makeE_Zombie(), where + new Vector3(60, 0, 0));

            // The rocket's update creates an explosion bullet, and one update of the last live
            // explosion deals the blast: zombies at the spot and 60 units off die, while the
            // dropping keeps its 10 health.
            Factory.makePlayerBullet_Rocket(where, new Vector3(10, 0, 0), PlayerIndex.One).customUpdate(Step);
            Bullet_Explosion blast = (Bullet_Explosion)EntityFactory.Bullets.Last(b => b is Bullet_Explosion && b.Alive);
            blast.customUpdate(Step);

            Assert.False(hit.Alive);
            Assert.False(near.Alive);
            Assert.True(dropping.Alive);
            Assert.Equal(10, dropping.Health);
            EntityFactory.clearEnemies();
        }

        [Fact]
        public void HitsScoreTenKillsTheirWorthAndTheDroppedPowerUpArmsWhoeverTouchesIt()
        {
            Alone(new Vector3(0, -45, 0));
            Game1.Player1.Score = 0;
            Game1.Player1.WeaponType = WeaponType.Normal;
            E_Zombie zombie = Spawn(Factory.makeE_Zombie(), new Vector3(0, -45, 0));
            // The high timer keeps the zombie placed on player 1 from costing a life while the
            // test runs.
            Game1.Player1.invincibleTimer = 1000;
            Game1.RandomNumber = new Lowest();
            try
            {
                // The first hit scores 10; the second hit kills, bringing the score to 40, so the
                // kill adds 20 on top of the hit's 10.
                zombie.TakeDamage(5, PlayerIndex.One);
                Assert.Equal(10, Game1.Player1.Score);
                zombie.TakeDamage(5, PlayerIndex.One);
                Assert.Equal(40, Game1.Player1.Score);
            }
            finally { Game1.RandomNumber = new Random(); }

            // Player 1's update picks up the power-up dropped at its feet: Rapid with 30 ammo.
            Game1.Player1.customUpdate(Step);
            Assert.Equal(WeaponType.Rapid, Game1.Player1.WeaponType);
            Assert.Equal(30, Game1.Player1.Ammo);
        }

        [Fact]
        public void ATouchCostsALifeThenInvincibilityAndWithNoLivesLeftThePlayerFalls()
        {
            Alone(new Vector3(0, -45, 0));
            Player player = Game1.Player1;
            player.Lives = 3;
            player.invincibleTimer = 0;
            E_Zombie zombie = Spawn(Factory.makeE_Zombie(), player.Position);

            // The zombie sits on the player: one update costs a life and sets the timer to 1500,
            // and a second touch while it runs costs nothing.
            player.customUpdate(Step);
            Assert.Equal(2, player.Lives);
            Assert.Equal(1500f, player.invincibleTimer);
            zombie.Teleport(player.Position);
            player.customUpdate(Step);
            Assert.Equal(2, player.Lives);

            player.Lives = 0;
            player.invincibleTimer = 0;
            zombie.Teleport(player.Position);
            player.customUpdate(Step);
            Assert.False(player.Alive);
            EntityFactory.clearEnemies();
        }

        [Fact]
        public void EveryThirdWaveBringsABreakThatRevivesThenANewArenaWithItsMusic()
        {
            Game1 game = PlayTests.StartGame(1, 2);
            GameState_Playing playing = GameState_Playing.GetInstance(game);
            // clearWave empties the current wave and the pool, sets GameTimer to 1 in Attack mode,
            // and then runs one step.
            Action clearWave = () =>
            {
                playing.GameMode = GameMode.Attack;
                playing.GameTimer = 1;
                playing.currentWave.Clear();
                EntityFactory.clearEnemies();
                Play.Steps(1);
            };
            // Clearing wave 2 leads to Load for wave 3; clearing wave 3 leads to BreakTime, which
            // revives player 2 and takes its score from 500 to -500.
            Game1.Wave = 2;
            clearWave();
            Assert.Equal(GameMode.Load, playing.GameMode);
            Assert.Equal(3, Game1.Wave);

            Game1.Player2.Alive = false;
            Game1.Player2.Score = 500;
            clearWave();
            Assert.Equal(GameMode.BreakTime, playing.GameMode);
            Assert.True(Game1.Player2.Alive);
            Assert.Equal(-500, Game1.Player2.Score);
            Assert.Equal("m_break", game.CurrentMusic.Name);

            // Within 400 steps the break ends in Load with wave 4 and m_action1 playing.
            Assert.True(Play.Until(() => playing.GameMode == GameMode.Load, 400));
            Assert.Equal(4, Game1.Wave);
            Assert.Equal("m_action1", game.CurrentMusic.Name);
        }

        [Fact]
        public void SpawnPositionsKeepClearOfLivingPlayers()
        {
            Alone(new Vector3(100, -45, -100));
            // Across 200 draws, each spawn must be at least 200 from the player at x 100, z -100,
            // on x or on z.
            for (int i = 0; i < 200; i++)
            {
                Vector3 spawn = Factory.GetValidPosition();
                Assert.True(Math.Abs(spawn.X - 100) >= 200 || Math.Abs(spawn.Z + 100) >= 200);
            }
        }

        [Fact]
        public void TheCameraEasesItsHeightToFrameTheLivingPlayers()
        {
            Game1 game = Alone(new Vector3(0, -45, 0));
            MyCamera camera = new MyCamera(50f, 1280, 720, 1f, 5000f, game);
            // With one player at the origin, the first update puts the camera at y 305, and 40
            // more ease it to 475.
            camera.customUpdate();
            Assert.Equal(305f, camera.Position.Y);
            for (int i = 0; i < 40; i++) camera.customUpdate();
            Assert.Equal(475f, camera.Position.Y);

            Game1.Player3.InGame = true;
            Game1.Player3.Alive = true;
            Game1.Player3.Teleport(new Vector3(400, -45, 400));
            // Player 3 at (400, 400) moves x to 200, halfway between the two players, and one
            // update raises y from 475 to 480; once player 3 dies, y goes back to 475 in one
            // update.
            camera.customUpdate();
            Assert.Equal(480f, camera.Position.Y);
            Assert.Equal(200f, camera.Position.X);

            Game1.Player3.Alive = false;
            camera.customUpdate();
            Assert.Equal(475f, camera.Position.Y);
            // Player 3 is taken out again so that later tests start with player 1 alone.
            Game1.Player3.InGame = false;
        }
    }
}
