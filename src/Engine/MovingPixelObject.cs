/*
 * Moves one coloured pixel from a start point toward a destination, adding ACCELERATION to its
 * speed every update and snapping to the destination once close enough; Switch sends it back the
 * other way. Init sets the destination, colour and speed. SetStartPosition then places the pixel
 * and derives the direction from that destination, so Init must run first. After that, Update
 * advances the pixel and Render draws it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Parkza.Model;

namespace Parkza.Engine
{
    class MovingPixelObject : IMovingPixelObject
    {
        public const float ACCELERATION = 0.07f;

        public Vector2 Position { get; set; }

        public Vector2 Start { get; set; }
        public Vector2 Destination { get; set; }

        public Vector2 MovementVector { get; set; }

        public float Speed { get; set; }

        public Color Color { get; set; }

        public bool Finished { get; set; }// true if reached destination

        public bool Started { get; set; }

        /// <summary>
        /// Reverses the trip from wherever the pixel stands, and the old start becomes the new
        /// destination. Speed is not reset, so the return leg keeps the speed already built up.
        /// </summary>
        public void Switch()
        {
            Finished = false;
            Destination = Start;
            Start = Position;
            MovementVector = Utility.GetDirectionVector(Destination, Position);
            Started = false;
        }

        public void Update()
        {
            if (Finished)
                return;
            Speed += ACCELERATION;
            Started = true;
            Position += MovementVector * Speed;
            // The arrival tolerance grows with speed: at Speed 2 the value passed is 0.8 × 2 =
            // 1.6.
            if (Utility.FuzzyEquals(Position, Destination, 0.8f*Speed))
            {
                Position = Destination;
                Finished = true;
                Started = false;
            }
        }

        public void SetStartPosition(Vector2 vector2)
        {
            Position = vector2;
            Start = Position;
            MovementVector = Utility.GetDirectionVector(Destination, Position);
        }

        public void Init(Vector2 destination, Color color, float speed)
        {
            Color = color;
            Destination = destination;
            this.Speed = speed;
        }

        public void Render(SpriteBatch sb)
        {
            sb.Draw(Parkza.Model.Global.White, Position, Color);
        }
    }
}
