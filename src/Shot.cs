/*
 * The base projectile fired by players, plus the factory that builds one for the player's equipped
 * weapon. A shot is drawn as a column from its Position down to StartY, which is also its Bottom,
 * so collisions cover the whole column. The factory checks per-weapon limits against the shots
 * already in the level, centres the new shot on the player, adds it to the level and plays a
 * sound. Subclasses override movement, removal, drawing and which targets a shot may hit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Parkza.Engine;
using Parkza.Model.Shots;

namespace Parkza
{
    public class Shot : GameObject, Updatable
    {
        /// <summary>
        /// The distance moved upward per update.
        /// </summary>
        protected float shotSpeed = 8f;
        /// <summary>
        /// Null until a sticky phase begins; StickyShot tests it against null.
        /// </summary>
        protected TimeStamp stickyStart;
		public ShotType ShotType { get; set; }
        internal Player Shooter { get; set; }

        
        /// <summary>
        /// Whether a ball hit should remove the shot. It is true here and false for sticky and
        /// lazer shots.
        /// </summary>
        public virtual bool RemoveOnBallHit { get { return true; } }

        /// <summary>
        /// Default flight moves the tip up by shotSpeed each update while StartY stays put, so the
        /// drawn line grows longer. The shot is marked for removal once its tip is above the
        /// screen.
        /// </summary>
        public virtual void Update()
        {
            if (Position.Y < 0)
            {
                SetWantsToBeRemoved();
                return;
            }
            Position = new Vector2(Position.X, Position.Y -
                shotSpeed);
        }

        public override void Render(RenderSystem sb)
        {
            // The source height is StartY minus the tip. For example, StartY 600 with the tip at
            // 400 draws 200 pixels of the texture.
            sb.Draw(texture, Position, new Rectangle(0, 0, texture.Width, StartY-(int)Position.Y), Color.White);
        }
        /// <summary>
        /// Default removal only marks the shot; subclasses use ballCollision to choose what to do.
        /// </summary>
        internal virtual void Remove(bool ballCollision)
        {
            SetWantsToBeRemoved();
        }

        protected void SetWantsToBeRemoved()
        {
            WantsToBeRemoved = true;
        }

        public int StartY { get; set; }

        /// <summary>
        /// Bottom is the firing point, not the texture's bottom, so the shot spans everything from
        /// its tip to where it was fired.
        /// </summary>
        public override float Bottom
        {
            get
            {
                return StartY;
            }
        }

        /// <summary>
        /// Creates at most one shot per call, and none when the weapon's limit blocks it.
        /// </summary>
        internal static void ShotFactory(ContentSystem content, Level currentLevel, Player player)
        {
            Shot res = null;
            if (player.EquippedWeapon == WeaponType.Regular
                || player.EquippedWeapon == WeaponType.Double)
            {
                // Regular allows one live non-claymore shot per player and Double allows two.
                // Claymores never count toward these limits.
                if (player.EquippedWeapon == WeaponType.Regular && !currentLevel.Shots.Any(p => p.Shooter == player && p.ShotType != ShotType.ClayMore)
                    || 
                    (player.EquippedWeapon == WeaponType.Double && currentLevel.Shots.Count(p => p.Shooter == player && p.ShotType != ShotType.ClayMore) < 2)
                    )
                {
                    res = new Shot { texture = content.GetTexture("line"), StartY = (int)player.Bottom
                        , ShotType = ShotType.Regular
                        , Shooter = player
                    };
                    // Centres the texture on the player. For example, a 64-wide player at X 100
                    // with a 10-wide texture gives X 127.
                    res.Position = new Vector2(player.Position.X + (((float)player.Width - res.texture.Width) / 2), player.Position.Y);
                }
            }

            else if (player.EquippedWeapon == WeaponType.Claymore)
            {
                // Each claymore uses up one charge. When the last charge goes (Claymores reaching
                // 0), the player switches back to Regular.
                res = new ClayMore(content, currentLevel, player.FacingLeft()) { StartY = (int)player.Top
                    , ShotType = ShotType.ClayMore
                    , Shooter = player
                };
                res.Position = new Vector2(player.Position.X + (((float)player.Width - res.texture.Width) / 2), player.Position.Y);
                player.Claymores -= 1;
                if (player.Claymores < 1)
                    player.EquippedWeapon = WeaponType.Regular;
            }

            else if (player.EquippedWeapon == WeaponType.Sticky && !currentLevel.Shots.Any(p => p.Shooter == player && p.ShotType != ShotType.ClayMore))
            {
                // Sticky shares the single-shot limit: any live non-claymore shot from this player
                // blocks it.
                res = new StickyShot(content)
                {
                    StartY = (int)player.Bottom,
                    Shooter = player
                };
                res.Position = new Vector2(player.Position.X + (((float)player.Width - res.texture.Width) / 2), player.Position.Y);
            }
            else if (player.EquippedWeapon == WeaponType.Cannon)
            {
                // Cannon has no limit on live shots. Its StartY sits 32 below the player's top, so
                // it flies as a 32-high column.
                res = new CannonShot(content)
                {
                    StartY = (int)player.Position.Y + 32,
                    Shooter = player
                };
                res.Position = new Vector2(player.Position.X + (((float)player.Width - res.texture.Width) / 2), player.Position.Y);
            }
            else if(player.EquippedWeapon == WeaponType.Lazer && !currentLevel.Shots.Any(p => p.Shooter == player && p.ShotType == ShotType.Lazer))
            {
                // Only one lazer per player may exist. It starts 96 below the player's top before
                // FindStop raises its tip.
                res = new LazerShot(content)
                {
                    StartY = (int)player.Position.Y + 96,
                    Shooter = player
                };
                res.Position = new Vector2(player.Position.X + (((float)player.Width - res.texture.Width) / 2), player.Position.Y);
                FindStop(res, currentLevel);
            }

            if (res != null)
            {
                currentLevel.AddShot(res);
                // Lazers play their own sound; every other shot uses the shared shot sound.
                if (res.ShotType == ShotType.Lazer)
                    Game1.SoundSystem.PlaySound("sounds\\lazer", 0.8f);
                else
                    Game1.SoundSystem.PlaySound("sounds\\shot", 0.8f);
            }
        }

        /// <summary>
        /// Raises the tip 8 at a time and tests every platform before each step. The beam therefore
        /// ends at the first platform it passes through from below, or at Y 0 if it meets none.
        /// </summary>
        private static void FindStop(Shot shot, Level currentLevel)
        {
            int y = (int)shot.Position.Y;

            while (y > 0)
            {
                foreach (var item in currentLevel.Platform)
                {
                    if (Parkza.Services.CollisionService.ShotCollidedWithPlatform(item, shot))
                        return;
                }
                shot.Position = new Vector2(shot.Position.X, shot.Position.Y - 8);
                y = (int)shot.Position.Y;
            }
            shot.Position = new Vector2(shot.Position.X, 0);
        }

        /// <summary>
        /// Cannon and lazer shots pass through platforms. Subclasses can override this, as ClayMore
        /// does.
        /// </summary>
        public virtual bool CanShootPlatforms { get { return ShotType != ShotType.Cannon && ShotType != ShotType.Lazer; } }
        public virtual bool CanShootBalls { get { return true; } }

        /// <summary>
        /// A ball is hit only when the shot can hit balls and is not marked for removal. A point at
        /// a quarter, about three quarters, or half of the shot's width must lie within startX to
        /// endX, and the column must overlap the ball vertically. For example, a shot at X 100 that
        /// is 8 wide samples 102, about 106 and 104.
        /// </summary>
        internal virtual bool TryCollisionAgaintsBall(GameObject ball, float startX, float endX)
        {
            var shot = this;
            if ((shot.CanShootBalls
                && !shot.WantsToBeRemoved
                && 
                (
                (shot.Position.X + shot.Width/4 >= startX && shot.Position.X + shot.Width/4 <= endX)
                || (shot.Position.X + shot.Width / 1.33f >= startX && shot.Position.X + shot.Width / 1.33f <= endX)
                || (shot.Position.X + shot.Width / 2 >= startX && shot.Position.X + shot.Width / 2 <= endX)
                )
                
                && shot.Position.Y < ball.Position.Y + ball.Height
                && shot.Bottom > ball.Position.Y)
                )
            {
                return true;
            }
            return false;
        }
    }
}
