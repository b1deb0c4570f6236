/*
 * Holds the live state of one level: the balls, shots, power-ups, platforms, spawners and ladders,
 * along with its countdown timer, start positions and screen shake. A ball hit by a shot goes
 * through Collide. Collide marks the ball for removal, may drop a power-up through SpawnPowerup
 * and returns two smaller halves. Those halves can be held in ballQueue and merged into Balls
 * later by DequeBallQueue. Picked-up power-ups act through GivePowerUp. Objects flag themselves
 * with WantsToBeRemoved and are dropped in one sweep by RemoveDeletedObjects. Update must run
 * every frame so the background animation and the shake Metronome advance.
 */
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Parkza.Engine;
using ParkzaEditor;
using Microsoft.Xna.Framework.Input;
using System.Xml.Linq;
using System.Xml.Serialization;
namespace Parkza
{
    public class Level
    {
        /// <summary>
        /// Level length, multiplied by 1000 when the timer is started.
        /// </summary>
        public const int MaxTime = 65;
        public List<Ball> Balls = new List<Ball>();
        public List<BallSpawner> Ballspawners = new List<BallSpawner>();
        public List<PowerupSpawner> Powerupspawners = new List<PowerupSpawner>();
        public List<Shot> Shots = new List<Shot>();
        public List<PowerUp> PowerUps = new List<PowerUp>();
        public List<Platform> Platform = new List<Platform>();
        public List<Ladder> Ladders = new List<Ladder>();

        public List<EffectState> EffectStates = new List<EffectState>();
        public ContentSystem content;
        
        /// <summary>
        /// Balls made during a frame wait here until DequeBallQueue adds them, so Balls is not
        /// changed while other code may be walking it; a List changed during foreach throws.
        /// </summary>
        private List<Ball> ballQueue = new List<Ball>();
        public Texture2D Background { get; set; }
        public BackgroundAnim BackgroundAnim { get; set; }
        public TimeStamp LevelTime { get; set; }
        public int LevelScore { get; set; }
        public string LevelName{get;set;}

        public Level()
        {
            this.LevelName = string.Empty;
            this.content = new ContentRepository().GetContentManager();
            this.LevelTime = new TimeStamp();
            // The countdown starts as soon as the level is built, not when play begins.
            this.LevelTime.Start(Level.MaxTime*1000);
            // Four slots, indexed by player ID, all on the row y = 624 and 80 pixels apart.
            List<StartPositionData> data = new List<StartPositionData>();
            data.Add(new StartPositionData(new Point(600, 624), 0));
            data.Add(new StartPositionData(new Point(680, 624), 1));
            data.Add(new StartPositionData(new Point(760, 624), 2));
            data.Add(new StartPositionData(new Point(520, 624), 3));
            this.StartPositions = data;
        }

        /// <summary>
        /// Clears any ladder the player was on and moves them to the slot matching PlayerID. An ID
        /// with no slot, such as 4 here, falls back to (600, 624), the same point as slot 0.
        /// </summary>
        internal void SetPlayerStartPositon(Player p)
        {
            p.CurrentLadder = null;
            if (p.PlayerID < this.StartPositions.Count)
                p.Position = StartPositions[p.PlayerID].Position.ToVector();
            else
                p.Position = new Vector2(600, 624);
        }
        public void AddBall(Ball ball)
        {
            this.Balls.Add(ball);
        }
        public void AddBallSpawner(BallSpawner spawner)
        {
            this.Ballspawners.Add(spawner);
        }
        public void AddPowerupSpawner(PowerupSpawner spawner)
        {
            this.Powerupspawners.Add(spawner);
        }
        public void AddPlatform(Platform platform)
        {
            this.Platform.Add(platform);
        }
        internal void AddBalls(List<Ball> newBalls)
        {
            this.Balls.AddRange(newBalls);
        }

        public void AddShot(Shot shot)
        {
            this.Shots.Add(shot);
        }

        public void AddPowerUp(PowerUp powerup)
        {
            PowerUps.Add(powerup);
        }

        /// <summary>
        /// Each list is filtered by the WantsToBeRemoved flag its objects set themselves.
        /// Powerupspawners and Ladders are not swept here.
        /// </summary>
        internal void RemoveDeletedObjects()
        {
            Utility.RemoveAllXbox(this.Platform, p => p.WantsToBeRemoved);
            Utility.RemoveAllXbox(this.PowerUps, p => p.WantsToBeRemoved);
            Utility.RemoveAllXbox(this.Balls, p => p.WantsToBeRemoved);
            Utility.RemoveAllXbox(this.Ballspawners, p => p.WantsToBeRemoved);
            Utility.RemoveAllXbox(this.Shots, p => p.WantsToBeRemoved);
        }

        /// <summary>
        /// The She type first ends the single-player game; it then matches none of the branches
        /// below, so nothing else happens for it.
        /// </summary>
        internal void GivePowerUp(Player player, PowerUpType powerUpType)
        {
            if (powerUpType == PowerUpType.She)
            {
                Model.Global.StateChangeHandler.SinglePlayerGameFinished();
            }

            if (powerUpType == PowerUpType.Sticky)
            {
                player.EquippedWeapon = WeaponType.Sticky;
            }
            else if (powerUpType == PowerUpType.Double)
            {
                player.EquippedWeapon = WeaponType.Double;
            }
            else if (powerUpType == PowerUpType.Time)
            {
                // Adds 15 * 1000 in the same unit as the 65 * 1000 start value.
                this.LevelTime.AddTime(15*1000);
            }
            else if (powerUpType == PowerUpType.Cannon)
            {
                player.EquippedWeapon = WeaponType.Cannon;
            }
            else if (powerUpType == PowerUpType.Shield)
            {
                player.Shield = 1;
            }
            else if (powerUpType == PowerUpType.Lazer)
            {
                player.EquippedWeapon = WeaponType.Lazer;
            }
            else if (powerUpType == PowerUpType.Claymore)
            {
                player.EquippedWeapon = WeaponType.Claymore;
                // Each Claymore pickup adds three more to whatever the player already holds.
                player.Claymores += 3;
            }
            else if (powerUpType == PowerUpType.Sleep)
            {
                foreach (var ball in Balls)
                {
                    ball.StartSleep();
                }
            }
            else if (powerUpType == PowerUpType.Explosion)
            {
                // Balls already at MinimumSize are left out, since they cannot split further.
                foreach (var ball in Balls.Where(p=>p.Size!=Ball.MinimumSize))
                {
                    ball.StartExplosion();
                }
            }

        }

        internal void SpawnPowerup(Ball x)
        {
            // The power-up appears at the horizontal centre of the ball's top edge.
            SpawnPowerup(x.Size, Utility.Offset(x.Position, x.Width / 2, 0));
        }
        /// <summary>
        /// Case-insensitive name match; a null on either side never matches, so a random roll with
        /// no name given never matches by name.
        /// </summary>
        private bool Equal(string type, string value)
        {
            if (type == null || value == null)
                return false;
            return string.Compare(type, value, StringComparison.InvariantCultureIgnoreCase) == 0;
        }
        internal void SpawnPowerup(int size, Vector2 position, string type = null)
        {
            // Balls above ExtremeSize get no random drop here; Collide gives them the She power-up
            // instead.
            if (size > Ball.ExtremeSize)
                return;
            // Sizes above ThirdLargestSize raise the upper bound from 9 to 10. Each value is
            // mapped to one kind below; a value of 1, or any other unmatched value, spawns
            // nothing.
            int v = Utility.GetRandom(1, size > Ball.ThirdLargestSize ? 10: 9);
            // When a name is given, v is forced to a value no branch tests, so the kind is chosen
            // only by the name. An unknown name spawns nothing.
            if (type != null)
                v = -1000;
            if (v == 8 || Equal(type, PowerUp.CLAYMORE))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Claymore), Type = PowerUpType.Claymore, Position = position });
            }
            else if (v == 9 || Equal(type, PowerUp.LAZER))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Lazer), Type = PowerUpType.Lazer, Position = position });
            }

            else if (v == 5 || Equal(type, PowerUp.SHIELD))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Shield), Type = PowerUpType.Shield, Position = position });
            }
            else if (v == 2 || Equal(type, PowerUp.SLEEP))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Sleep), Type = PowerUpType.Sleep, Position = position });
            }
            else if (v == 3 || Equal(type, PowerUp.STICKY))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Sticky), Type = PowerUpType.Sticky, Position = position });
            }
            else if (v == 4 || Equal(type, PowerUp.CANNON))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Cannon), Type = PowerUpType.Cannon, Position = position });
            }

            else if (v == 6 || Equal(type, PowerUp.EXPLOSION))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Explosion), Type = PowerUpType.Explosion, Position = position });
            }
            else if (v == 7 || Equal(type, PowerUp.DOUBLE))
            {
                AddPowerUp(new PowerUp(this) { texture = content.GetPowerupTexture(PowerUpType.Double), Type = PowerUpType.Double, Position = position });
            }
        }

        /// <summary>
        /// Handles a ball being hit. The shot is removed and the ball is flagged for removal. The
        /// ball's shooter is recorded, or cleared when no shot is given. The returned halves are
        /// not added to Balls; the caller decides when they join the level.
        /// </summary>
        internal List<Ball> Collide(Ball x, Shot collided)
        {
            if (collided != null)
                collided.Remove(true);

            // A ball above ExtremeSize drops the She power-up 48 pixels left of its centre and
            // starts a screen shake.
            if (x.Size > Ball.ExtremeSize)
            {

                AddPowerUp(new PowerUp(this) { 
                    texture = content.GetPowerupTexture(PowerUpType.She), 
                    Type = PowerUpType.She, 
                    Position = Utility.Offset(x.Position, (x.Width / 2)-48, 0) });
                StartShake(3, 100, 10);
            }
            Game1.SoundSystem.PlaySound(Model.Global.BallExplodeSound, 0.8f);
            x.WantsToBeRemoved = true;
            x.ShotBy = collided != null ? collided.Shooter : null;
            float newSize = GetNewSize(x);
            List<Ball> list = new List<Ball>();
            // Minimum-size balls never drop power-ups; for other sizes a random check decides.
            if (x.Size != Ball.MinimumSize && Utility.GetRandomTrue(3))
                this.SpawnPowerup(x);
            // GetNewSize returns 0 for sizes it does not list. Any new size below 3 produces no
            // halves, so the empty list is returned.
            if (newSize < 3.0)
                return list;
            int widthFromSize = Ball.GetWidthFromSize((int)newSize, x);
            Vector2 leftPosition = x.Position;


            // The right half is placed so its right edge lines up with the parent's right edge.
            // For example, a parent 64 wide with halves 32 wide puts it 32 pixels right of the
            // parent's position.
            Vector2 rightPosition = Utility.Offset(x.Position, x.Width - widthFromSize, 0);
            // Both halves start moving upward at the same speed, with the parent's horizontal
            // speed split into opposite directions.
            float upwardSpeed = -4.0f;
            Vector2 rightMovement = new Vector2(Math.Abs(x.MovementVector.X), upwardSpeed);
            Vector2 leftMovement = new Vector2(Math.Abs(x.MovementVector.X) * -1f, upwardSpeed);
            list.Add(new Ball(rightPosition, rightMovement, this, x.texture, (int)newSize){Size = (int)newSize, Speed = x.Speed, Color = x.Color} );
            list.Add(new Ball(leftPosition, leftMovement, this, x.texture, (int)newSize){Speed = x.Speed, Color = x.Color} );
            foreach (var half in list)
            {
                // Sleep carries over to the halves, including its remaining timer, unless the
                // parent was also exploding.
                if (x.Sleeping && !x.Exploding)
                {
                    half.Sleeping = true;
                    half.CopyEffectTimer(x);
                }
            }
            return list;
        }

        /// <summary>
        /// Steps a ball down one size: ExtremeSize to LargestSize to NextLargestSize to
        /// ThirdLargestSize to MinimumSize. Any other size, such as MinimumSize itself, gives 0.
        /// </summary>
        private static float GetNewSize(Ball x)
        {
            if (x.Size == Ball.ExtremeSize)
            {
                return Ball.LargestSize;
            }
            if (x.Size == Ball.LargestSize)
                return Ball.NextLargestSize;
            if (x.Size == Ball.NextLargestSize)
                return Ball.ThirdLargestSize;
            if (x.Size == Ball.ThirdLargestSize)
                return Ball.MinimumSize;
            return 0;
        }

        internal void QueueBalls(List<Ball> newBalls)
        {
            this.ballQueue.AddRange(newBalls);
        }

        internal void DequeBallQueue()
        {
            // The queue being empty is the usual case on frames where nothing split.
            if (this.ballQueue == null || this.ballQueue.Count == 0)
                return;
            this.AddBalls(ballQueue);
            this.ballQueue.Clear();

        }

        /// <summary>
        /// A clearOthers value of exactly 1 replaces all active effects; any other value stacks the
        /// new one, and duplicates are allowed.
        /// </summary>
        internal void StartEffect(short effectID, byte clearOthers)
        {
            if (clearOthers == 1)
                this.EffectStates.Clear();
            EffectStates.Add((EffectState)effectID);
        }
        public List<StartPositionData> StartPositions { get;  set;}

        public bool OnIce { get;  set;}

        public BrickTextureData BrickTexture { get; set; }

        /// <summary>
        /// An animated background takes priority over the static texture. With neither set, nothing
        /// is drawn.
        /// </summary>
        internal void RenderBackground(RenderSystem sb)
        {
            if (this.BackgroundAnim != null)
            {
                sb.Draw(this.BackgroundAnim.Get(), Point.Zero);
            }
            else if (Background != null)
            {
                sb.Draw(Background, Point.Zero);
            }
        }

        internal void Update()
        {
            if (this.BackgroundAnim != null)
            {
                this.BackgroundAnim.Update();              
            }

            shakeTicker.Tick();
        }

        /// <summary>
        /// Default shake ticker, replaced by each StartShake call.
        /// </summary>
        Metronome shakeTicker = new Metronome(4, 0);

        /// <summary>
        /// Swaps in a fresh Metronome, so a new shake restarts instead of extending the current
        /// one.
        /// </summary>
        public void StartShake(int takt , int tickLimit, int amount)
        {
            this.shakeTicker = new Metronome(takt, tickLimit);
            this.ShakeAmount = amount;
        }

        /// <summary>
        /// True when the shake ticker fired on the last Update, which tells the renderer to offset
        /// by ShakeAmount on that frame.
        /// </summary>
        public bool ShakeOccured
        {
            get
            {
                return this.shakeTicker.TickedLastTick;
            }
        }

        public int PlayerSpeedOffset { get; set; }

        public int ShakeAmount { get; set; }

        public bool ShakeFinished
        {
            get
            {
                return this.shakeTicker.Finished;
            }
        }
    }
}
