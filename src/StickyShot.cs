/*
 * A line shot that climbs like a regular one. When it reaches the screen top, or on a removal not
 * caused by a ball, it sticks in place on a 3000 ms timer instead of vanishing. Once 2000 ms have
 * elapsed it flickers between white and red, and when the timer runs out it marks itself for
 * removal. A ball hit removes it at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Parkza
{
    public class StickyShot : Shot
    {
        public StickyShot(ContentSystem content)
        {
            ShotType = ShotType.Sticky;
            texture = content.GetTexture("line");
            straightTexture = content.GetTexture("straightline");
        }

        /// <summary>
        /// Ticked only while flickering; its last tick picks the draw colour.
        /// </summary>
        Metronome metronome = new Metronome(2, -1);

        protected bool flickering = false;
        private Texture2D straightTexture;

        public override void Update()
        {
            if (flickering)
                metronome.Tick();
            // Reaching the top starts the sticky timer once; the null check keeps later updates
            // from restarting it.
            if (Position.Y < 0 && ShotType == ShotType.Sticky && stickyStart == null)
            {
                StartSticky();
                return;
            }

            if (stickyStart != null)
            {
                // Flickering switches on once 2000 ms have elapsed and then stays on. Removal
                // waits for the timestamp's own time to pass.
                if (stickyStart.MSEllapsed(2000))
                {
                    flickering = true;
                }
                if (stickyStart.TimePassed())
                {
                    SetWantsToBeRemoved();
                    return;
                }
            }
            else
            {
                // Only a shot that has not stuck moves; once stuck, its Position and StartY stay
                // fixed.
                Position = new Vector2(Position.X, Position.Y -
                                   shotSpeed);
            }
        }

        /// <summary>
        /// A ball collision marks the shot for removal. Any other removal, such as a platform hit,
        /// makes it stick where it is, once.
        /// </summary>
        internal override void Remove(bool ballCollision)
        {
            if (ballCollision)
                SetWantsToBeRemoved();
            else if (stickyStart == null || !stickyStart.Initialized)
                StartSticky();
        }

        public override void Render(Engine.RenderSystem sb)
        {
            // A stuck shot draws the straight texture, but the source width still comes from the
            // line texture.
            var render = stickyStart != null && ShotType == ShotType.Sticky  ? straightTexture : texture;
            if (flickering)
            {
                // While flickering, the shot is drawn white when the metronome ticked on the last
                // tick and red otherwise.
                if (metronome.TickedLastTick)
                    sb.Draw(render, Position, new Rectangle(0, 0, texture.Width, StartY - (int)Position.Y), Color.White);
                else
                    sb.Draw(render, Position, new Rectangle(0, 0, texture.Width, StartY - (int)Position.Y), Color.Red);
            }
            else
                sb.Draw(render, Position,  new Rectangle(0, 0, texture.Width, StartY - (int)Position.Y), Color.White);
        }


        public override bool RemoveOnBallHit
        {
            get
            {
                return false;
            }
        }

        protected void StartSticky()
        {
            // Every call replaces stickyStart with a fresh 3000 ms timestamp.
            var stickyLength = 3000;
            stickyStart = new TimeStamp();
            stickyStart.Start(stickyLength);
        }

       
    }
}
