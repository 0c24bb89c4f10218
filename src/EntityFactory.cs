/*
 * Keeps object pools for enemies, bullets, powerups and visual effects, and builds the fixed level
 * geometry. Each make method looks for a dead instance of the wanted class in the matching list,
 * builds one only when none is free, then resets it with SetParameters and places it with
 * Teleport, so dead objects are recycled rather than dropped. The Game1 reference is captured by
 * the first getInstance(Game1) call, which must happen before any make method runs. Spawn
 * positions are checked against living players.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_3D_Adventure
{
    public class EntityFactory
    {
        /// <summary>
        /// Edge length used for all three powerup dimensions.
        /// </summary>
        private const int POWERUP_SIZE = 50;
        private static EntityFactory instance;
        /// <summary>
        /// Static and set only on the first getInstance(Game1) call; later calls with a different
        /// game object leave it unchanged.
        /// </summary>
        private static Game1 game;

        /// <summary>
        /// Pools are static and shared by every caller; entries stay in the lists after they die
        /// and are handed out again by the typed lookups below.
        /// </summary>
        private static List<Entity3D> enemies = new List<Entity3D>();
        private static List<Entity3D> levelEntities = new List<Entity3D>();
        /// <summary>
        /// Holds player bullets, explosion bullets and powerups alike, so GetActiveEntities also
        /// returns live powerups.
        /// </summary>
        private static List<Entity3D> bullets = new List<Entity3D>();
        private static List<fxObject> fxObjects = new List<fxObject>();
        /// <summary>
        /// Public and writable enemy limit for other code to compare against; nothing in this class
        /// reads it.
        /// </summary>
        public static int MAX_ACTIVE_ENEMIES = 90;

        /// <summary>
        /// Private so the only way to get an instance is through getInstance.
        /// </summary>
        private EntityFactory() { }

        public static EntityFactory getInstance(Game1 z_game)
        {
            // Creation happens once, and the game reference must be supplied then; the
            // parameterless overload just returns whatever instance exists, which is null before
            // the first call.
            if (instance == null)
            {
                game = z_game;
                instance = new EntityFactory();
            }

            return instance;
        }

        public static EntityFactory getInstance(){ return instance; }
        /// <summary>
        /// These properties hand out the live lists, not copies, so callers that add or remove
        /// entries change the pools themselves.
        /// </summary>
        public static List<Entity3D> Enemies { get { return enemies; } }
        public static List<Entity3D> Bullets { get { return bullets; } }
        public static List<fxObject> FXObjects { get { return fxObjects; } }

        /// <summary>
        /// Called when going back to the menu.
        /// </summary>
        public static void clearEntities()
        {
            // Emptying these lists discards their pooled objects, so later requests construct new
            // ones; enemies and level platforms are left as they are.
            bullets.Clear();
            fxObjects.Clear();
        }

        public static void clearEnemies()
        {
            // Enemies are only marked dead, not removed, so they remain in the pool for reuse.
            foreach (Entity3D e in enemies) e.Alive = false;
        }

        /// <summary>
        /// Number of enemies that are spawned and active in the scene
        /// </summary>
        /// <returns></returns>
        public static int HowManyActiveEnemies()
        {
            // E_Splitter counts as four and every other alive enemy as one: three alive zombies
            // and two alive splitters report 11.
            int active = 0;
            foreach (Entity3D e in Enemies)
            {
                if (e.Alive)
                {
                    if (e is E_Splitter) active += 4;
                    else active++;
                }
            }

            return active;
        }

        public static List<Entity3D> GetActiveEntities()
        {
            // Builds a new list on each call, with alive enemies first and then alive entries of
            // the bullet pool.
            List<Entity3D> alive = new List<Entity3D>();
            foreach (Entity3D e in Enemies) if (e.Alive) alive.Add(e);
            foreach (Entity3D e in Bullets) if (e.Alive) alive.Add(e);

            return alive;
        }

        /// <summary>
        /// Returns the list itself, so platforms added or removed by callers affect the level set
        /// directly.
        /// </summary>
        public static List<Entity3D> GetLevelEntities(){ return levelEntities; }

        /// <summary>
        /// Snapshot of alive effects; effects are kept apart from GetActiveEntities and never
        /// appear there.
        /// </summary>
        public static List<fxObject> GetActiveFXObjects()
        {
            List<fxObject> alive = new List<fxObject>();
            foreach (fxObject f in fxObjects) if (f.Alive) alive.Add(f);
            return alive;
        }

        #region Retrieve Entities from Object Pools
        /// <summary>
        /// The three lookups scan their list in order and return the first dead object of type T,
        /// or null when none is free; because the test uses is, a dead instance of a class derived
        /// from T also matches.
        /// </summary>
        private static T getFX<T>() where T : fxObject
        {
            foreach (fxObject entity in fxObjects)
            {
                if (entity is T && !(entity.Alive))
                {
                    return (T)entity;
                }
            }

            return null;
        }

        private static T getBullet<T>() where T : Entity3D
        {
            foreach (Entity3D entity in bullets)
            {
                if (entity is T && !(entity.Alive))
                {
                    return (T)entity;
                }
            }

            return null;
        }

        private static T getEntity<T>() where T : Entity3D
        {
            foreach (Entity3D entity in enemies)
            {
                if (entity is T && !(entity.Alive))
                {
                    return (T)entity;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls Reset on every pooled enemy, alive or dead.
        /// </summary>
        public static void ResetAll()
        {
            foreach (Entity3D entity in Enemies) entity.Reset();
        }
        #endregion

        public Vector3 GetValidPosition()
        {
            // Starts from the (-2000, -2000, -2000) marker, which isValidPosition always rejects,
            // so at least one random position is drawn.
            Vector3 newPosition = new Vector3(-2000f);
            int tries = 10;     //We'll try 10 times before the spawn safety is shut off
            while (!(isValidPosition(newPosition, 200)))
            {
                // X and Z come from -480 to 479, since Random.Next excludes its upper bound;
                // height is fixed at 50.
                newPosition = new Vector3(Game1.RandomNumber.Next(-480, 480), 50f, Game1.RandomNumber.Next(-480, 480));
                tries--;
                // Trace: tries runs 9, 8, down to 0 over ten checked draws; the eleventh draw sets
                // it to -1 and breaks, so that last position is returned without being checked.
                if (tries < 0) break;
            }

            return newPosition;
        }

        private bool isValidPosition(Vector3 position, int margin)
        {
            // Rejecting the starting marker keeps the loop above from returning it untouched.
            if (position == new Vector3(-2000f)) return false;

            // Each in-game, alive player blocks an open square of half-width margin in X and Z,
            // and height is ignored. With margin 200 and a player at X 100, Z 0, a point at X 250,
            // Z 150 is rejected, while X 300 passes because the bounds are strict.
            if (Game1.Player1.InGame && Game1.Player1.Alive)
            {
                if (position.X < Game1.Player1.Position.X + margin && position.X > Game1.Player1.Position.X - margin &&
                    position.Z < Game1.Player1.Position.Z + margin && position.Z > Game1.Player1.Position.Z - margin)
                    return false;
            }
            if (Game1.Player2.InGame && Game1.Player2.Alive)
            {
                if (position.X < Game1.Player2.Position.X + margin && position.X > Game1.Player2.Position.X - margin &&
                    position.Z < Game1.Player2.Position.Z + margin && position.Z > Game1.Player2.Position.Z - margin)
                    return false;
            }
            if (Game1.Player3.InGame && Game1.Player3.Alive)
            {
                if (position.X < Game1.Player3.Position.X + margin && position.X > Game1.Player3.Position.X - margin &&
                    position.Z < Game1.Player3.Position.Z + margin && position.Z > Game1.Player3.Position.Z - margin)
                    return false;
            }
            if (Game1.Player4.InGame && Game1.Player4.Alive)
            {
                if (position.X < Game1.Player4.Position.X + margin && position.X > Game1.Player4.Position.X - margin &&
                    position.Z < Game1.Player4.Position.Z + margin && position.Z > Game1.Player4.Position.Z - margin)
                    return false;
            }

            return true;
        }

        #region Test stuff
        public Player makeTestPlayer(Vector3 position, PlayerIndex player)
        {
            // Built fresh on each call rather than taken from a pool, and not added to any list
            // here.
            Player plyr = new Player(position, game.CubeModel, new Vector3(18, 60, 18), game, player);
            return plyr;
        }
        #endregion

        #region Player Bullets

        public Bullet_Normal makePlayerBullet_Normal(Vector3 position, Vector3 velocity, PlayerIndex pIndex)
        {
            // Lookup, construction and the list add all come before SetParameters and Teleport, so
            // a recycled bullet is revived, given velocity and owner, and moved exactly like a new
            // one.
            Bullet_Normal bullet = getBullet<Bullet_Normal>();
            if (bullet == null)
            {
                bullet = new Bullet_Normal(position, game.PlayerBulletModel, new Vector3(18, 20, 18), game, pIndex);
                bullets.Add(bullet);
            }
            bullet.SetParameters(velocity, pIndex);
            bullet.Teleport(position);
            return bullet;
        }

        public Bullet_Rapid makePlayerBullet_Rapid(Vector3 position, Vector3 velocity, PlayerIndex pIndex)
        {
            Bullet_Rapid bullet = getBullet<Bullet_Rapid>();
            if (bullet == null)
            {
                bullet = new Bullet_Rapid(position, game.PlayerBulletModel, new Vector3(18, 20, 18), game, pIndex);
                bullets.Add(bullet);
            }
            bullet.SetParameters(velocity, pIndex);
            bullet.Teleport(position);
            return bullet;
        }

        public Bullet_Spread makePlayerBullet_Spread(Vector3 position, Vector3 velocity, PlayerIndex pIndex)
        {
            Bullet_Spread bullet = getBullet<Bullet_Spread>();
            if (bullet == null)
            {
                bullet = new Bullet_Spread(position, game.PlayerBulletModel, new Vector3(18, 20, 18), game, pIndex);
                bullets.Add(bullet);
            }
            bullet.SetParameters(velocity, pIndex);
            bullet.Teleport(position);
            return bullet;
        }

        public Bullet_Splash makePlayerBullet_Rocket(Vector3 position, Vector3 velocity, PlayerIndex pIndex)
        {
            Bullet_Splash bullet = getBullet<Bullet_Splash>();
            if (bullet == null)
            {
                bullet = new Bullet_Splash(position, game.PlayerBulletModel, new Vector3(18, 20, 18), game, pIndex);
                bullets.Add(bullet);
            }
            bullet.SetParameters(velocity, pIndex);
            bullet.Teleport(position);
            return bullet;
        }

        public Bullet_Explosion makePlayerBullet_Explosion(Vector3 position, PlayerIndex pIndex)
        {
            Bullet_Explosion bullet = getBullet<Bullet_Explosion>();
            if (bullet == null)
            {
                bullet = new Bullet_Explosion(position, game.CubeModel, new Vector3(150, 20, 150), game, pIndex);
                bullets.Add(bullet);
            }
            // Unlike the other bullets, the explosion is moved before SetParameters runs, and it
            // always gets zero velocity.
            bullet.Teleport(position);
            bullet.SetParameters(Vector3.Zero, pIndex);
            return bullet;
        }

        #endregion

        #region FX Objects
        public fx_Impact makeFX_Impact(Vector3 position, PlayerIndex pIndex)
        {
            // Effects follow the same pool pattern in their own list.
            fx_Impact fx = getFX<fx_Impact>();
            if (fx == null)
            {
                fx = new fx_Impact(position, game.PlayerImpactModel, new Vector3(20, 20, 20), game, pIndex);
                fxObjects.Add(fx);
            }
            fx.SetParameters(pIndex);
            fx.Teleport(position);
            return fx;
        }

        public fx_Shockwave makeFX_TinyShockwave(Vector3 position, PlayerIndex pIndex)
        {
            fx_Shockwave fx = getFX<fx_Shockwave>();
            if (fx == null)
            {
                fx = new fx_Shockwave(position, game.PlayerImpactModel, new Vector3(20, 20, 20), game, pIndex);
                fxObjects.Add(fx);
            }
            fx.SetParameters(pIndex);
            // Scale and opacity are set after SetParameters, so they override anything it sets;
            // this effect shares the fx_Shockwave pool with makeFX_Shockwave.
            fx.Scale = 2f;
            fx.Opacity = 0.7f;
            fx.Teleport(position);
            return fx;
        }

        public fx_Shockwave makeFX_Shockwave(Vector3 position, PlayerIndex pIndex)
        {
            fx_Shockwave fx = getFX<fx_Shockwave>();
            if (fx == null)
            {
                fx = new fx_Shockwave(position, game.PlayerImpactModel, new Vector3(20, 20, 20), game, pIndex);
                fxObjects.Add(fx);
            }
            fx.SetParameters(pIndex);
            fx.Teleport(position);
            return fx;
        }

        public fx_Explosion makeFX_Explosion(Vector3 position, PlayerIndex pIndex)
        {
            fx_Explosion fx = getFX<fx_Explosion>();
            if (fx == null)
            {
                fx = new fx_Explosion(position, game.PlayerImpactModel, new Vector3(20, 20, 20), game, pIndex);
                fxObjects.Add(fx);
            }
            fx.SetParameters(pIndex);
            fx.Teleport(position);
            return fx;
        }
        #endregion

        #region Powerup
        public void makeRandomPowerup(Vector3 position)
        {
            // Next(0, 3) yields 0, 1 or 2, giving Rapid, Splash and Spread one chance in three
            // each.
            int powerup = Game1.RandomNumber.Next(0,3);

            if (powerup == 0) makePowerup_Rapid(position);
            else if (powerup == 1) makePowerup_Splash(position);
            else makePowerup_Spread(position);
        }

        private Powerup makePowerup_Rapid(Vector3 position)
        {
            // All three powerup makers draw from one Powerup pool inside the bullet list; the
            // weapon type comes only from SetParameters, so a recycled powerup can return as any
            // type.
            Powerup pow = getBullet<Powerup>();
            if (pow == null)
            {
                pow = new Powerup(position, game.CubeModel, new Vector3(POWERUP_SIZE), game);
                bullets.Add(pow);
            }
            pow.SetParameters(WeaponType.Rapid);
            pow.Teleport(position);
            return pow;
        }

        private Powerup makePowerup_Spread(Vector3 position)
        {
            Powerup pow = getBullet<Powerup>();
            if (pow == null)
            {
                pow = new Powerup(position, game.CubeModel, new Vector3(POWERUP_SIZE), game);
                bullets.Add(pow);
            }
            pow.SetParameters(WeaponType.Spread);
            pow.Teleport(position);
            return pow;
        }

        private Powerup makePowerup_Splash(Vector3 position)
        {
            Powerup pow = getBullet<Powerup>();
            if (pow == null)
            {
                pow = new Powerup(position, game.CubeModel, new Vector3(POWERUP_SIZE), game);
                bullets.Add(pow);
            }

            pow.SetParameters(WeaponType.Splash);
            pow.Teleport(position);
            return pow;
        }

        #endregion

        #region Enemies

        #region Basic Types

        public E_Zombie makeE_Zombie()
        {
            // Enemy makers differ from the bullet makers: a recycled enemy is taken out of the
            // enemies list and a new one is not added, so the returned enemy is in no pool until
            // something adds it, and HowManyActiveEnemies, GetActiveEntities and later lookups do
            // not see it until then.
            E_Zombie enemy = getEntity<E_Zombie>();
            if (enemy == null)
            {
                enemy = new E_Zombie(new Vector3(0, 200, 0), game.e_zombie, new Vector3(30, 80, 30), game);
            }
            else enemies.Remove(enemy);
            enemy.SetParameters();

            return enemy;
        }

        public E_Bounce makeE_Bounce(Vector3 position)
        {
            E_Bounce enemy = getEntity<E_Bounce>();
            if (enemy == null)
            {
                // The position argument only seeds a newly built bounce enemy; both new and
                // recycled ones are then moved to (0, 200, 0).
                enemy = new E_Bounce(position, game.e_bounce, new Vector3(38, 38, 38), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }
        public E_Bounce makeE_SplitBounce(Vector3 position)
        {
            E_Bounce enemy = getEntity<E_Bounce>();
            if (enemy == null)
            {
                enemy = new E_Bounce(new Vector3(0, 200, 0), game.e_bounce, new Vector3(38, 38, 38), game);
            }
            else enemies.Remove(enemy);

            // A target is chosen before SetParameters runs, and no Teleport follows, so the enemy
            // is not moved to the (0, 200, 0) spawn point here.
            enemy.GetNewTarget();
            enemy.SetParameters();
            return enemy;
        }

        public E_Bounce makeE_Bounce()
        {
            E_Bounce enemy = getEntity<E_Bounce>();
            if (enemy == null)
            {
                enemy = new E_Bounce(new Vector3(0, 200, 0), game.e_bounce, new Vector3(38, 38, 38), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }

        public E_Wobble makeE_Wobble()
        {
            E_Wobble enemy = getEntity<E_Wobble>();
            if (enemy == null)
            {
                enemy = new E_Wobble(new Vector3(0, 200, 0), game.e_wobble, new Vector3(30, 30, 30), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }

        public E_Shield makeE_Shield()
        {
            E_Shield enemy = getEntity<E_Shield>();
            if (enemy == null)
            {
                enemy = new E_Shield(new Vector3(0, 200, 0), game.e_shield, new Vector3(60, 60, 60), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }

        public E_Trail makeE_Trail()
        {
            E_Trail enemy = getEntity<E_Trail>();
            if (enemy == null)
            {
                enemy = new E_Trail(new Vector3(0, 200, 0), game.e_trail1, new Vector3(60, 70, 60), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }

        public E_TrailPoop makeE_TrailPoop(Vector3 position)
        {
            // Trail droppings keep to a different rule: a new one is added to the enemies list at
            // once, a recycled one stays in it, and either is moved to the given position.
            E_TrailPoop enemy = getEntity<E_TrailPoop>();
            if (enemy == null)
            {
                enemy = new E_TrailPoop(position, game.e_trailPoop, new Vector3(30, 70, 30), game);
                enemies.Add(enemy);
            }
            enemy.SetParameters();
            enemy.Teleport(position);
            return enemy;
        }

        #endregion

        #region Advanced Types
        public E_Splitter makeE_Splitter()
        {
            E_Splitter enemy = getEntity<E_Splitter>();
            if (enemy == null)
            {
                enemy = new E_Splitter(new Vector3(0, 200, 0), game.e_split, new Vector3(75, 75, 75), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }

        public E_Tank makeE_Tank()
        {
            E_Tank enemy = getEntity<E_Tank>();
            if (enemy == null)
            {
                enemy = new E_Tank(new Vector3(0, 200, 0), game.e_tank, new Vector3(100, 100, 100), game);
            }
            else enemies.Remove(enemy);

            enemy.SetParameters();
            enemy.Teleport(new Vector3(0, 200, 0));
            return enemy;
        }
        #endregion

        #endregion

        #region Platform (random object), Level
        public Platform makePlatform(Vector3 position, Vector3 dimensions)
        {
            // Every platform is appended to levelEntities and gets Hide set to true.
            Platform plat = new Platform(position, game.CubeModel, dimensions, game);
            levelEntities.Add(plat);
            plat.Hide = true;
            return plat;
        }

        /// <summary>
        /// Builds a ground slab below the origin and four walls at X and Z of plus or minus 550;
        /// each call appends a fresh set to levelEntities, and nothing here removes earlier ones.
        /// </summary>
        public void makeLevelBasics()
        {
            //Ground
            Platform plat = new Platform(new Vector3(0, -100, 0), game.CubeModel,
                new Vector3(1000, 50, 1000), game);
            levelEntities.Add(plat);
            plat.Hide = true;

            //Barrier walls
            Platform p = new Platform(new Vector3(550, 0, 0), game.CubeModel,
                new Vector3(100, 300, 1200), game);
            levelEntities.Add(p);
            p.Hide = true;

            p = new Platform(new Vector3(-550, 0, 0), game.CubeModel,
                new Vector3(100, 300, 1200), game);
            levelEntities.Add(p);
            p.Hide = true;

            p = new Platform(new Vector3(0, 0, 550), game.CubeModel,
                new Vector3(1000, 300, 100), game);
            levelEntities.Add(p);
            p.Hide = true;

            p = new Platform(new Vector3(0, 0, -550), game.CubeModel,
                 new Vector3(1000, 300, 100), game);
            levelEntities.Add(p);
            p.Hide = true;
        }

        public Detail makeDetail(string modelPath)
        {
            // ContentManager.Load returns the cached model when the same path was loaded before;
            // the Detail is returned without being added to any list.
            Model model = game.Content.Load<Model>(modelPath);
            Detail detail = new Detail(new Vector3(0, -100, 0), model, new Vector3(50, 50, 50), game);
            return detail;
        }
        #endregion

        #region Test Level
        public void populateTestLevel()
        {
           
        }
        #endregion

    }
}
