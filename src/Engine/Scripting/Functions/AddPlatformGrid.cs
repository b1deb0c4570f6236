/*
 * Script command that adds a static or moving platform to the current level. The parameters are
 * positional: x, y, a destructible flag at index 2, and width and height at 3 and 4. Index 5 then
 * selects one of three things: moving mode, with bounds, direction and speed at 6 to 9; an integer
 * cell width; or an alignment word. Sizes and positions are scaled before the platform is built
 * with the level's brick texture and added through AddPlatform.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Parkza.Model;
using Scripting;


namespace Parkza.Engine.Scripting.Functions
{
    public class AddPlatformGrid : IFunction
    {
        #region IFunction Members

        public List<string> Alias
        {
            get
            {
                List<string> list = new List<string>();
                list.Add("platformgrid");
                list.Add("pfgrid");
                list.Add("addplatformgrid");
                return list;
            }
        }
        
        public object Run(List<object> p)
        {
            const int optionalDestructableParameterIndex = 2;
            // Have at least XY parameters
            float x;
            p.TryGetNumber(0, out x, 0);
            float y;
            p.TryGetNumber(1, out y, 0);
            // Try reading Width Height
            float w, h;
            // Width and height are read only when more than three parameters exist; with exactly
            // four, index 4 is missing and h falls back to 1.
            if (p.Count > 3)
            {
                p.TryGetNumber(3, out w, 0);
                p.TryGetNumber(4, out h, 1);
            }
            else
            {
                w = 2; h = 1;
            }
            // Default alignment to left
            int width = 80;
            int xAlignOffset = 8;
            int yOffset = 0;

            // Moving platform data
            float maxLeft = 0;
            float maxRight = 0;
            float movingSpeed = 2;
            bool createMovingPlatform = false;
            bool startMovingLeft = false;

            if (p.Count > 5)
            {
                if (p[5] as string == "moving")
                {
                    // Moving mode keeps the default width of 80 and the left offset of 8.
                    p.TryGetNumber(6, out maxLeft, 0);
                    p.TryGetNumber(7, out maxRight, 0);
                    p.TryGetBool(8, out startMovingLeft);
                    p.TryGetNumber(9, out movingSpeed, 0);
                    createMovingPlatform = true;
                }
                else if (!p.TryGetNumber(5, out width))
                {
                    // Index 5 is not an integer, so it is read as an alignment word: "right"
                    // shifts the 48-wide platform by 48 (offset 56), "center" by 24 (offset 32),
                    // and anything else keeps offset 8.
                    width = 48;
                    if (p[5] as string == "right")
                    {
                        xAlignOffset += 48;                        
                    }
                    else if (p[5] as string == "center")
                    {
                        xAlignOffset += 24;
                    }
                }
            }

            // With the defaults w=2, h=1 and width 80, this gives 144 by 24; if either value
            // reaches its limit, both are used as given.
            if (w < 17 && h < 11)
            {
                w = width * w - 16;
                h = 72 * h - 48;
            }
            

            // Position is always scaled, unlike size: x=3, y=2 with left alignment gives 248,144.
            x = xAlignOffset + 80 * x;
            y = yOffset + 72 * y;
            bool value;
            p.TryGetBool(optionalDestructableParameterIndex, out value);
            // Attempt to get current brick texture, or create new brick texture if non existant
            var brick = (Universe.CurrentLevel.BrickTexture ?? new BrickTextureData(128, 58, 74, 100));
            brick.destructable = value;
            
            Platform platform;            
            if (createMovingPlatform)
            {
                // Movement bounds use the same factor of 80: 2 and 6 become 160 and 480.
                if (maxLeft < 17 && maxRight < 17)
                {
                    maxLeft = 80 * maxLeft;
                    maxRight = 80 * maxRight;
                }
                platform = new MovingPlatform(brick, value) { MaxLeft = maxLeft, MaxRight = maxRight, StartMovingLeft = startMovingLeft, MovementSpeed = movingSpeed };                
            }
            else
            {                
                platform = new Platform(brick, value);                
            }
            platform.Position = new Vector2(x, y);
            platform.WidthHeight = new Vector2(w, h);
            Universe.CurrentLevel.AddPlatform(platform);
            ScriptEngine.Output(string.Format("Platform {0} added", platform.ID));
            return null;
        }

        #endregion
        
        public Universe Universe { get; set; }
        public ScriptEngine ScriptEngine { get; set; }
    }
}
