/*
 * Simulates one short-lived visual particle: an explosion spark, a snow flake or a dust mote,
 * picked by the type string given to the constructor. The constructor fills in motion settings for
 * that type, often randomized, and each Update advances them. Velocity changes by acceleration, a
 * drag vector bends the direction after an optional delay, snow swaps its horizontal direction for
 * a sine sway, and a lifetime counter runs down. When the lifetime ends or a fade reaches zero
 * alpha, WantsToBeRemoved is raised for the owner to act on. The content manager and the explosion
 * texture are static, so all instances share them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System;

using Parkza.Engine;



namespace Parkza.Model
{
    class AdvancedParticle : IParticle
    {
        Vector2 direction;
        float acceleration;      
        /// <summary>
        /// Added to direction on every update once startDragningAfterXTicks reaches zero. A
        /// positive Y bends the path downward on screen over time.
        /// </summary>
        Vector2 dragning;
        /// <summary>
        /// Once velocity reaches this value, Update subtracts acceleration instead of adding it.
        /// Every type set up here uses 999.
        /// </summary>
        float turningPointVelocity;
        bool turned;
        /// <summary>
        /// Counts down once per Update, and removal is flagged when it drops below zero. A value of
        /// 40 survives 40 updates and is flagged on the 41st.
        /// </summary>
        long lifeTimeInUpdates;
        float rotationChange;
        bool fadeoutColor;
        Sprite sprite;
        Texture2D _texture;
        public float Scale;
        float velocity;
        bool LeftToRight;
        Color _color;

        Vector2 Position { get; set; }
        Texture2D Texture
        {
            get
            {
                if (sprite != null)
                    return sprite.GetTexture();
                else
                    return _texture;
            }
        }

        /// <summary>
        /// Shared by every instance and created by the first constructor call, so later particles
        /// reuse the same content manager.
        /// </summary>
        static ContentSystem content;
        float Rotation;
        public float? minimumVelocity { get; set; }
        bool SinusMovement;
        int sinusCounter;
        
        static Texture2D __explosionParticle;
        /// <summary>
        /// Loads the texture on the first request and caches it for all later explosion particles.
        /// </summary>
        static Texture2D GetExplosionParticle()
        {
            if (__explosionParticle == null)
            {
                __explosionParticle = content.GetParticleTexture("Particles\\explosion");
            }
            return __explosionParticle;
        }

        public int startDragningAfterXTicks=0;

        public AdvancedParticle( string type, Vector2 position)
        {
            if (content == null)
            {
                ContentRepository repo = new ContentRepository();
                content = repo.GetContentManager();
            }

            this.Position = position;

            // With rolls of 20 and 20, the direction is (5, -6). Most Y rolls fall below 26, so
            // most sparks start upward, and the 0.8 drag then pulls them back down.
            if (type == "explosion")
            {
                _texture = GetExplosionParticle();
                
                turningPointVelocity = 999f;
                direction = new Vector2(Utility.GetRandom(1, 30) - 15, Utility.GetRandom(1, 30) - 26);
                Scale = Utility.GetRandom(10, 50) / 100f;
                velocity = 0f + (Utility.GetRandom(1, 10) / 20f);
                acceleration = 0.0f;
                lifeTimeInUpdates = 40;
                dragning = new Vector2(0f, 0.8f);
                LeftToRight = true;

                _color = (Color.White*0.5f);
                SinusMovement = false;
            }
            if (type == "snow")
            {
                _texture = content.GetParticleTexture("Particles\\snow");
                turningPointVelocity = 999f;
                direction = new Vector2(-0.5f,  (3.2f));
                rotationChange = 0.02f;
                
                // Example: a roll of 40 gives a scale of 0.05.
                Scale = Utility.GetRandom(10, 50) / 800f;
                velocity = 1f;
                acceleration = 0f;
                lifeTimeInUpdates = 210;
                dragning = new Vector2(0f, 0f);
                
                LeftToRight = true;

                if (Utility.GetRandom(0, 3) > 1)
                    _color = Color.LightGray;
                else
                    _color = Color.White;

                SinusMovement = true;
                // A random starting phase keeps neighbouring flakes from swaying in step.
                sinusCounter = Utility.GetRandom(0, 360);
            }

            // Dust shoots sideways fast and slows by 0.25 per update down to the 0.1 floor. It
            // only starts sinking after a delay of 10 updates.
            if (type == "dust")
            {
                  this._texture = Global.White;
                  turningPointVelocity = 999f;
                  direction = new Vector2((Utility.GetRandom(1, 30) - 15), (Utility.GetRandom(1, 5)-3)/10f);
                  rotationChange = 0.00f;

                  Scale = 0.50f / 4f;
                  velocity = 2.0f;
                  acceleration = -0.25f;
                  lifeTimeInUpdates = 70;
                  minimumVelocity = 0.1f;
                  dragning = new Vector2(0f, 0.2f);
                  startDragningAfterXTicks = 10;

                  if (Utility.GetRandom(0, 3) > 1)
                      _color = Color.Black;
                  else
                      _color = Color.White;


                  _color = Utility.GetRandomColor();
            }
        }
        
        public void Update()
        {
            
            // Wraps back to 0 after 360, the range of degrees the sine sway uses.
            sinusCounter++;
            if (sinusCounter > 360)
                sinusCounter = 0;

            if (sprite!= null)
                sprite.Update();
            
            if (fadeoutColor)
            {
                // Alpha drops by 5 per update and is clamped at 0. From 255 it takes 51 updates to
                // reach 0 and trigger removal.
                int decreasedOpacity = _color.A - 5;
                if (decreasedOpacity < 0)
                    decreasedOpacity = 0;
                _color.A = (byte)decreasedOpacity;
                if (decreasedOpacity == 0)
                    WantsToBeRemoved = true;
            }

            if (turned)
                velocity -= acceleration;
            else
                velocity += acceleration;
            
            if (velocity >= turningPointVelocity)
                this.turned = true;

            // Floor on speed. Dust starting at 2.0 with acceleration -0.25 would reach 0 on its
            // 8th update, but from then on it is held at 0.1.
            if (minimumVelocity != null)
                if (velocity < minimumVelocity)
                    velocity = (float)minimumVelocity;

            // The movement vector is copied before drag is added below, so this update's drag only
            // changes the next update's step.
            Vector2 sinusDirection = direction;

            if (SinusMovement)
            {
                // Two full sine cycles per 360 counts, with a peak of 1.22: at a counter of 45, X
                // is 1.22. Only X is replaced, so vertical motion still follows direction.
                float sinus = 1.22f * (float)Math.Sin(2f * MathHelper.ToRadians(sinusCounter));
                sinusDirection = new Vector2(sinus, direction.Y);
            }

            if (startDragningAfterXTicks > 0)
            {
                startDragningAfterXTicks--;
            }
            else
            {
                direction += dragning;
            }
            // The step is velocity times the direction vector. Direction is not normalized, so its
            // length also scales the speed.
            Position = Position + (sinusDirection * velocity);
            
            lifeTimeInUpdates--;
            if (lifeTimeInUpdates < 0)
                this.WantsToBeRemoved = true;

            Rotation += rotationChange;
            
        }

        

        public void Render(RenderSystem sb)
        {
            sb.Draw(Texture, Position, Scale, Rotation, _color, true);
        }


        public bool WantsToBeRemoved { get; set; }
        
    }
}
