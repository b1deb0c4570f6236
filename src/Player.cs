/*
 * Controls one player character: horizontal moves with ice momentum, ladder climbing, jumping and
 * falling, shields with timed immortality after a hit, animation choice, and drawing in a
 * per-player colour. Input code calls the Move, Shoot and Jump methods, which set per-frame flags
 * and counters. Update then applies ice sliding, falling and jumping, picks the animation from
 * those flags and clears them, so each frame's inputs are used by the next Update. PlayState must
 * be set through Reset before any move, because moves ask it whether a new position is free.
 * Global.Universe.CurrentLevel supplies a per-level speed offset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Parkza.Engine;
using Parkza.Model;
using System;

namespace Parkza
{   
    class Player : GameObject, Updatable
    {
        // Movement
        const int SPEED = 6;
        /// <summary>
        /// Speed an ice slide loses per update once the player stops pushing in the slide's
        /// direction.
        /// </summary>
        const float ICE_FACTOR = 0.29f;
        /// <summary>
        /// Ice momentum. Only X drives sliding in Update, which also clamps X by the movement
        /// speed.
        /// </summary>
        Vector2 _movementVector;
        /// <summary>
        /// Set by MoveRight and MoveLeft during a frame and cleared at the end of Update. They
        /// choose the walk animation and stop the ice slide in the direction being pushed.
        /// </summary>
        bool _movingRight;
        bool _movingLeft;
        
        public WeaponType EquippedWeapon { get; set; }
        public PlayerIndex PlayerIndex { get; set; }
        public string Name { get; set; }
        public int PlayerID { get; set; }
        Sprite sprite;
        Sprite shieldSprite;
        TimeStamp hitTimeStamp;

        /// <summary>
        /// True for the 10 updates after LeaveLadder.
        /// </summary>
        public bool Frozen { get { return leftLadder > 0; } }

        private int MOVEMENT_SPEED
        {
            // Example: an offset of 2 gives 8 pixels per move.
            get { return SPEED + Global.Universe.CurrentLevel.PlayerSpeedOffset; }
        }

        public short Life { get; set; }
        public static short StartLife { get { return Global.START_LIFE; } }
        public bool InGame { get; set; }
		bool _immortal;
        
        
        
        public bool OnLadder
        {
            get
            {
                return !(CurrentLadder == null);
            }
        }
        public Ladder CurrentLadder { get; set; }

        /// <summary>
        /// Player slot indices that GetColor compares with PlayerID; ONE is slot 0.
        /// </summary>
        public static int ONE = 0;
        public static int TWO = 1;
        public static int THREE = 2;
        public static int FOUR = 3;
        
        static Color Player2Color = new Color(255, 150, 150);
        private bool shooting;
        private int shootCount;
        LeftOrRight facing;
        protected Vector2 oldPos;
        bool MovedVertical;
        bool ladderAnimation;

        public int Shield
        {
            get;
            set;
        }

        public bool Falling
        {
            get;
            set;
        }

        public PlayState PlayState { get; set; }

        bool _onIce;

        /// <summary>
        /// Countdown set to 10 by LeaveLadder and reduced by one on each Update. Frozen reads it.
        /// </summary>
        int leftLadder;
        /// <summary>
        /// Remaining jump strength. Jump sets 32, and each rising update lifts the player by half
        /// of it, then subtracts 1.
        /// </summary>
        float jumpAmount;
       
        public Player()
        {
            sprite = new Sprite("player");
            shieldSprite = new Sprite("shield");

            
            EquippedWeapon = WeaponType.Regular;
            Life = StartLife;



            SyncTime = 16;
            sprite.SetAnimation("moveright");
            facing = LeftOrRight.Right;
        }

        /// <summary>
        /// Clears weapon, shield and claymores and binds the PlayState used for collision checks.
        /// Life is not changed here.
        /// </summary>
        public void Reset( PlayState playState)
        {
            this.PlayState = playState;
            this.EquippedWeapon = WeaponType.Regular;
            Shield = 0;
            Claymores = 0;
        }
        
        public Player JoinGame()
        {

            InGame = true;
            return this;
        }

        public bool AliveAndInGame
        {
            get
            {
                // Uses CurrentlyPlaying, not InGame, so JoinGame alone does not make the player
                // update or render.
                return CurrentlyPlaying && Life > 0;
            }
        }
        public bool FacingLeft()
        {
            return facing == LeftOrRight.Left;
        }

        Metronome flickeringMetronome = new Metronome(2, -1);

        public override void Render(RenderSystem sb)
        {
            if (!AliveAndInGame)
                return;

            // While the post-hit timer runs, frames on which the metronome did not tick are drawn
            // black, which produces a flicker.
            Color drawColor = (Invulnerable && !flickeringMetronome.TickedLastTick ? Color.Black : GetColor());

            sb.DrawPlayerSprite(
                sprite.GetTexture(), 
                Position, 
                drawColor);
                

            if (Shield > 0)
            {
                // The shield sprite is drawn 16 pixels up and to the left of the player position.
                shieldSprite.Render(sb, Utility.ToPoint( Utility.Offset(this.Position, -16, -16)));
            }


            
            
        }

        public Color GetColor()
        {
            if (PlayerID == ONE)
                return Color.White;
            if (PlayerID == TWO)
                return Color.Red;
            if (PlayerID == THREE)
                return Color.Green;
            if (PlayerID == FOUR)
                return Color.Blue;
           
            // Any PlayerID outside 0 to 3 throws.
            throw new Exception("fuck you");
            
     
        }



        public bool MoveLeft()
        {
            facing = LeftOrRight.Left;
            
            // Example: MOVEMENT_SPEED 6 while sliding right on ice gives 3.5. While falling, the
            // speed is 4 regardless.
            float speed = Falling ? 4f : MOVEMENT_SPEED - (this._movementVector.X > 0 && OnIce ? 2.5f : 0f);

            Vector2 newPos = new Vector2(Position.X - speed , Position.Y);

            // Refuses to move once the player is already left of x = 0. The check uses the current
            // position, not newPos.
            if (Position.X < 0)
                return false;
            

            if (!PlayState.moveOk(this.Position, newPos, Width, Height))
                return false;

            
            _movingLeft = true;
            
            // Pushing against a rightward slide adds only speed/500 (0.012 at speed 6); otherwise
            // it adds speed/10 (0.6). Reversing therefore barely changes the momentum, and the
            // slide mostly decays through ICE_FACTOR in Update.
            if (_movementVector.X > 0)
                _movementVector += new Vector2(-speed / 500f, 0);
            else
                _movementVector += new Vector2(-speed / 10f, 0);
            
            Position = new Vector2(Position.X - speed, Position.Y);
            return true;
        }

        public bool MoveRight()
        {
            facing = LeftOrRight.Right;

            // Rightward moves are refused while on a ladder; MoveLeft has no such check.
            if (OnLadder)
                return false;
            // Integer speed. Sliding left on ice takes 3 off, so 6 becomes 3.
            int speed = 
                Falling ? 
                    4 : 
                    MOVEMENT_SPEED 
                    - (this._movementVector.X < 0 && OnIce ? 3 : 0);

            Vector2 newPos = new Vector2(Position.X + speed , Position.Y);

            
            // Refused once the right edge is already past 1280.
            if (Position.X + Width > 1280)
                return false;


            if (!PlayState.moveOk(this.Position, newPos, Width, Height))
                return false;

            

            if (_movementVector.X < 0)
                _movementVector += new Vector2(speed / 500f, 0);
            else
                _movementVector += new Vector2(speed / 10f, 0);

            _movingRight = true;

            Position = newPos;

            return true;
        }
        
        public void Update()
        {
            if (!AliveAndInGame)
                return;

            if (leftLadder > 0)
                leftLadder -= 1;

            

            // Ice sliding only happens on an icy floor, off ladders and while not falling.
            if (OnIce && !OnLadder && !Falling)
            {
                this._movementVector = new Vector2(
                    Utility.Clamp(_movementVector.X, MOVEMENT_SPEED, -MOVEMENT_SPEED), 
                    _movementVector.Y);

                // The slide continues only if the player did not push in its direction this frame:
                // the player moves by the momentum, which then brakes by ICE_FACTOR. Momentum 1.2
                // slides 1.2, 0.91, 0.62, 0.33 and 0.04 pixels over five updates, then clamps to
                // 0. A blocked slide keeps its momentum unchanged.
                if (_movementVector.X > 0 && !_movingRight)
                {
                    Vector2 fricNewPos = Position + this._movementVector;
                    if (!(Position.X + Width > 1280) && PlayState.moveOk(this.Position, fricNewPos, Width, Height))
                    {
                        Position = fricNewPos;
                        this._movementVector = new Vector2(_movementVector.X - ICE_FACTOR, _movementVector.Y);
                        if (_movementVector.X <= 0)
                            _movementVector.X = 0f;
                    }
                }
                else if (_movementVector.X < 0 && !_movingLeft)
                {
                    Vector2 fricNewPos = Position + this._movementVector;
                    if (!(Position.X < 0) && PlayState.moveOk(this.Position, fricNewPos, Width, Height))
                    {
                        Position = fricNewPos;
                        // This branch also resets the momentum's Y to 0.
                        this._movementVector = new Vector2(_movementVector.X + ICE_FACTOR, 0);
                        if (_movementVector.X >= 0)
                            _movementVector.X = 0f;
                    }
                }

                if (!OnIce)
                    this._movementVector = Vector2.Zero;
            }



            shieldSprite.Update();

            if (hitTimeStamp != null)
            {
                // Once the hit timer expires, immortality ends and Hit takes damage again.
                if (hitTimeStamp.TimePassed())
                {
                    hitTimeStamp = null;
                    _immortal = false;
                }   
            }

            // Falling moves the player down 8 pixels per update, but not while jumpAmount is above
            // 16. A fresh jump therefore rises freely for its first 16 updates, 16 down to 8.5
            // pixels each and 196 in total. After that the fall starts to cancel the lift.
            if (Falling && jumpAmount <= 16)
            {
                Position += new Vector2(0, 8);
            }


            if (jumpAmount > 0)
            {
                Vector2 jumpNewPosition = Position - new Vector2(0, jumpAmount / 2);

                if (PlayState.moveOk(this.Position, jumpNewPosition, Width, Height))
                {
                    Position = jumpNewPosition;
                    jumpAmount -= 1;
                }
                else
                {
                    // Hitting something overhead drops jumpAmount to 16. The fall then resumes at
                    // once, first matching and then outweighing the remaining lift.
                    jumpAmount = 16;
                }
            }

            // Records the position after this update's vertical movement.
            oldPos = Position;

            if (_movingLeft)
                sprite.SetAnimation("moveleft");
            else if (_movingRight)
                sprite.SetAnimation("moveright");

            // Climbing switches once to the "shooting" animation, and ladderAnimation remembers
            // this. The animation goes back to "moveright" when the player is neither climbing nor
            // on a ladder.
            if (MovedVertical && !ladderAnimation)
            {
                sprite.SetAnimation("shooting");
                ladderAnimation = true;
            }
            else if (ladderAnimation && !MovedVertical && !OnLadder)
            {
                sprite.SetAnimation("moveright");
                ladderAnimation = false;
            }
            else if (shooting)
            {
                if (!MovedVertical)
                {
                    shootCount++;
                    sprite.SetAnimation("shooting");

                    // The shooting animation holds until shootCount passes 12, which is the 13th
                    // update after Shoot. It then returns to the animation for the facing
                    // direction.
                    if (shootCount > 12)
                    {
                        if (!MovedVertical)
                        {
                            shooting = false;
                            sprite.SetAnimation(FacingLeft() ? "moveleft" : "moveright");
                        }
                    }
                }
            }

            // Frames only advance while shooting or walking. Standing still off a ladder switches
            // to the idle animation for the last walk direction. Standing on a ladder without
            // climbing freezes the current frame.
            if (!OnLadder || MovedVertical)
            {
                if (shooting || _movingLeft || _movingRight)
                {
                    sprite.Update();
                }
                else
                {
                    if (!OnLadder && !sprite.CurrentAnimation.StartsWith("idle"))
                    {
                        if (sprite.CurrentAnimation == "moveleft")
                            sprite.SetAnimation("idleleft");
                        else
                            sprite.SetAnimation("idleright");
                    }
                }
            }

            // Per-frame input flags are cleared here, so moves must be repeated every frame to
            // continue.
            MovedVertical = false;
            _movingRight = false;
            _movingLeft = false;
            
            // The flicker metronome only runs while immortal.
            if (_immortal)
                flickeringMetronome.Tick();
        }

        internal void MoveUp()
        {
            if (!this.OnLadder)
                return;

            MovedVertical = true;
            
            Position = new Vector2(Position.X, Position.Y - 6);

            // Leaves the ladder once the player's bottom edge rises above the ladder's top.
            if (Position.Y + texture.Height < CurrentLadder.Position.Y)
                LeaveLadder();
        }

        internal void MoveDown()
        {
            if (!this.OnLadder)
                return;

            this.MovedVertical = true;
            
            // A step that would go below the 720 floor line leaves the ladder without moving.
            if (Position.Y + 6 + Height > 720)
            {
                LeaveLadder();
                return;
            }
            
            Position = new Vector2(Position.X, Position.Y + 6);

            if (Position.Y + texture.Height > CurrentLadder.Bottom)
                LeaveLadder();

        }

        internal void SetFeetPosition(int p)
        {
            base.SetFeetPosition(p);
        }

        internal void Hit()
        {

            if (hitTimeStamp != null)
            {
            
                System.Console.WriteLine("Blev odödlig för: " + hitTimeStamp.TimeSinceStart);
            }

            // Damage is ignored while immortal; otherwise one shield point is used. With Shield 1
            // the shield drops to 0 and 2000 ms of immortality start. With Shield 0 it would reach
            // -1, so it is put back to 0 and the player is marked Dead.
            if (_immortal)
            {
                return;
            }

            Shield-=1;

            if (Shield < 0)
            {
                Shield = 0;
                if (_immortal)
                {
                    System.Console.WriteLine("odödlig!!!");
                }

                System.Console.WriteLine("DOG");
                Shield = 0;
                Dead = true;
                return;
            }
            else
            {
                System.Console.WriteLine("Startar odödlighet!");
                StartImmortality();
            }
        }

        public void StartImmortality()
        {
            _immortal = true;
            hitTimeStamp = new TimeStamp();
            hitTimeStamp.Start(2000);
        }


        public Boolean Invulnerable
        {
            get
            {
                // Reads the hit timer directly, while _immortal is cleared only in Update after
                // the timer expires.
                if (hitTimeStamp == null)
                    return false;

                return !hitTimeStamp.TimePassed();
            }
        }



        public Boolean Dead
        {
            get;
            set;
        }

        public bool OnFloor
        {
            get
            {
                // The player is on the floor when FuzzyEquals with 5 matches Bottom to the 720
                // floor line.
                return Utility.FuzzyEquals(Bottom, 720, 5);
            }
        }

        public bool OnIce
        {
            get
            {
                // The ice flag only counts while the player is on the floor.
                return OnFloor && _onIce;
            }
            set
            {
                _onIce = value;
            }
        }
        
        internal void Shoot()
        {
            shooting = true;
            shootCount = 0;
        }

        internal void LeaveLadder()
        {
            CurrentLadder = null;
            // Starts the 10-update Frozen period.
            leftLadder = 10;
        }

        internal void Jump()
        {
            jumpAmount = 32;
        }




        public int Claymores { get; set; }


        public int DeathMatchScore { get; set; }
        
        public int CurrentDeathMatchScore { get; set; }

        public bool CurrentlyPlaying { get; set; }
        public bool Disconnected { get; set; }

        public Platform CurrentPlatform { get; set; }
    }


}
