/*
 * A collectible that drops until it rests on the floor line, a platform or a ladder, then stays
 * for 4500 ms before flagging itself for removal. Its timer starts on the first Update after
 * landing, and flickering begins 3000 ms into it. Rendering reads the same timer and metronome to
 * blink black.
 */
using Microsoft.Xna.Framework;
using System;
using Parkza.Engine;
using Parkza.Model;

namespace Parkza
{
    public class PowerUp : GameObject, Updatable
    {
        public PowerUpType Type { get; set; }

        TimeStamp timeStamp;

        public static String CLAYMORE = "claymore";
        public static String REGULAR = "regular";
        public static String DOUBLE = "double";
        public static String LAZER = "lazer";
        public static String STICKY = "sticky";
        public static String CANNON = "cannon";
        public static String SLEEP = "sleep";
        public static String SHIELD = "shield";
        public static String EXPLOSION = "explosion";

        /// <summary>
        /// Both values are in milliseconds from the moment the power-up first lands.
        /// </summary>
        int TIME = 4500;
        int FLICKERSTART = 3000;
        Level level;

        Metronome flickerMetronome = new Metronome(3, -1);
        public PowerUp( Level level)
	    {
            this.level = level;
	    }
	
        public void Update()
        {
            // Start blinking once the flicker start time has elapsed
            if (timeStamp != null)
            {
                // The flicker metronome only ticks once 3000 ms have passed.
                if (timeStamp.MSEllapsed(FLICKERSTART))
                {
                    flickerMetronome.Tick();
                }
            }

            CheckIfFalling();

            // Falls 2 pixels per update. While falling, the timer start and the removal check are
            // skipped.
            if (Falling)
            {
                Position = new Vector2(Position.X, Position.Y + 2f);
                return;
            }


            // The first resting update only starts the timer.
            if (timeStamp == null)
            {
                timeStamp = new TimeStamp();
                timeStamp.Start(TIME);
                return;
            }

            if (timeStamp.TimePassed())
            {
                WantsToBeRemoved = true;
            }
        }

        private void CheckIfFalling()
        {
            Falling = false;

            // Support is tested at points one third and two thirds of the way across the width.
            // With Width 30 these are X+10 and X+20. A surface counts if either point lies
            // strictly inside its horizontal span.
            float myLeft = Position.X + (Width / 3f);
            float myRight = Position.X + (Width / 1.5f);

            // The floor line at 720 is checked first, and the feet are snapped onto it.
            if (Utility.FuzzyEquals(Bottom, 720f, 5))
            {
                SetFeetPosition(720f);
                return;
            }

            #region Does powerup lie on top of platforms?
            foreach (var p in level.Platform)
            {
                if (
                    (
                    (myLeft > p.Position.X && myLeft < p.Position.X + p.Width)
                    ||
                    (myRight > p.Position.X && myRight < p.Position.X + p.Width)))
                {
                    // The power-up rests on a surface when FuzzyEquals with 5 matches its bottom
                    // to the surface's Y. It is then snapped onto the top, and the first match
                    // wins.
                    if (Utility.FuzzyEquals(p.Position.Y, Bottom, 5))
                    {
                        SetFeetPosition(p.Top);
                        return;
                    }
                }
            }
            #endregion

            #region Does powerup lie on top of ladders?
            foreach (var l in level.Ladders)
            {
                if (
                    (
                    (myLeft > l.Position.X && myLeft < l.Position.X + l.Width)
                    ||
                    (myRight > l.Position.X && myRight < l.Position.X + l.Width)))
                {
                    if (Utility.FuzzyEquals(l.Position.Y, Bottom, 5))
                    {
                        SetFeetPosition(l.Top);
                        return;
                    }
                }
            }
            #endregion

            // No support was found, so Update moves the power-up down this tick.
            Falling = true;
        }

        public override void Render(RenderSystem sb)
	    {
            sb.Draw(texture, Position, ColorToRender());
	    }
	
        private Color ColorToRender()
        {
            if (timeStamp != null)
            {
                if (timeStamp.MSEllapsed(FLICKERSTART))
                {
                    // After 3000 ms, frames on which the metronome did not tick are drawn black.
                    if (!flickerMetronome.TickedLastTick)
                        return Color.Black;
                }
            }
            
            // Lazer power-ups are tinted red; all others are drawn white.
            return Type == PowerUpType.Lazer ? Color.Red : Color.White;
        
        }

        public float Radius { get { return Width / 2f; } }


        public bool Falling { get; set; }
    }
}
