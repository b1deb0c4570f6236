/*
 * Static helpers for an XNA game: extension methods for points, vectors and rectangles,
 * conversions between the Direction enum and grid offsets or sprite rotations, SpriteBatch drawing
 * overloads, XML attribute parsing, and random values. The only shared state is the seeded Random
 * behind every random helper, which ReinitRandom restarts, and the player index list filled by the
 * static constructor. Direction data moves through a few paths: Direction to offset
 * (GetDirectionVector), point pair to a scaled vector (GetDirectionVector overloads), and vector
 * back to Direction (GetDirectionFROMVector).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Linq;
using Parkza.Model;

namespace Parkza
{
    public static class Utility
    {
        /// <summary>
        /// Fixed seed 1 makes each run produce the same sequence of random values; ReinitRandom
        /// replaces this instance to restart that sequence from the beginning.
        /// </summary>
        static Random r = new Random(1);

        /// <summary>
        /// Offsets use screen coordinates, where Y grows downward, so Up is (0,-1) and Down is
        /// (0,1).
        /// </summary>
        public static Point UpVector = new Point( 0, -1);

        public static Point DownVector = new Point( 0, 1);

        public static Point LeftVector = new Point( -1, 0);

        public static Point RightVector = new Point( 1, 0);

        public static Point UpRightVector = new Point(1, -1);

        public static Point UpLeftVector = new Point(-1, -1);

        public static Point DownLeftVector = new Point( -1, 1);

        public static Point DownRightVector = new Point( 1, 1);

        /// <summary>
        /// Fully transparent black; GetPixel returns it for any coordinate outside the texture.
        /// </summary>
        public static Color CollisionColor = new Color(0,0,0,0);
        /// <summary>
        /// Values up to max/2 pass through; larger ones fold back toward zero. With max 10: 3 gives
        /// 3, 6 gives 5, 8 gives 3 and 10 gives (0+1)%10 = 1.
        /// </summary>
        public static int ToFluidInterval(this int s, int max)
        {

            if (s <= max / 2)
                return s;
            else
            {

                return ((max - s) + 1) % max;
            }

        }

        /// <summary>
        /// An extension method can be called on a null reference, so null reaches the check and
        /// yields true instead of throwing.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string str)
        {

            if (str == null || str.Trim() == string.Empty)
                return true;

            return false;
        }

        public static Rectangle ToRectangle(this Vector2 p, int width, int height)
        {

            return new Rectangle((int)p.X, (int)p.Y, width, height);

        }

        /// <summary>
        /// Compares against the local DateTime.Now, and the test is strict, so exactly ms
        /// milliseconds is still not elapsed.
        /// </summary>
        public static bool MSEllapsed(this DateTime t, long ms)
        {

            return (DateTime.Now - t).TotalMilliseconds > ms;

        }

        public static T[] SubArray<T>(this T[] data, int index, int length)
    {    T[] result = new T[length];
        // Array.Copy throws if index plus length runs past the end of data.
        Array.Copy(data, index, result, 0, length);
        return result;
    }

        /// <summary>
        /// Note the argument order: max comes before min.
        /// </summary>
        public static float Clamp(this float f, float max, float min)
        {
            if (f < min)
                return min;
            
            if (f > max)
                return max;

            return f;
        }

        /// <summary>
        /// Limits each component to the range [-all, all]; v is a struct copy, so the caller's
        /// vector is unchanged.
        /// </summary>
        public static Vector2 Clamp(this Vector2 v, float all)
        {
            if (v.X > all)
                v.X = all;
            if (v.X < -all)
                v.X = -all;

            if (v.Y > all)
                v.Y = all;
            if (v.Y < -all)
                v.Y = -all;

            return v;
        }

        

        public static void RemoveAll<T,V>(this Dictionary<T, V> d, Func<KeyValuePair<T, V>, bool> a)
        {
            // Matches are copied into a list first because removing keys from a Dictionary while
            // enumerating it throws InvalidOperationException.
            var list = d.Where(a).ToList();
            
            foreach (var s in list)  
            d.Remove(s.Key);
               
        }


        /// <summary>
        /// Scales both components by the scalar, giving the same result as the one-argument
        /// Multiply.
        /// </summary>
        public static Vector2 DotProduct(this Vector2 v, float scalar)
        {
            return new Vector2(v.X * scalar, v.Y * scalar);
        }
        public static Vector2 Multiply(this Vector2 v, float scalar, float scalar2)
        {
            return new Vector2(v.X * scalar, v.Y * scalar2);
        }

        public static Vector2 Multiply(this Vector2 v, float scalar)
        {
            return new Vector2(v.X * scalar, v.Y * scalar);
        }

        public static string FillWithZeroes(this string t, int count)
        {

            // Math.Max keeps the pad count from going negative, which the string constructor would
            // reject. "7" with count 3 gives "007"; strings already as long as count come back
            // unchanged.
            string s= new string('0', Math.Max(0, count - t.Length));
            return s+t;

        }

        public static Color GetRandomColor()
        {

         // Each channel comes from GetRandom, whose upper bound is exclusive.
         return new Color(GetRandom(0,255), GetRandom(0,255), GetRandom(0,255));
        }

        public static T GetRandom<T>(this IEnumerable<T> l, int start =0)
        {
            List<T> list = l.ToList();
            // start is the lowest index that can be picked. On an empty sequence Random.Next(0,0)
            // returns 0 and the indexer throws ArgumentOutOfRangeException.
            return list[GetRandom(start, list.Count)];

        }

        public static bool IsInsideGameWindow(this MouseState state)
        {
            Point p = new Point(state.X, state.Y);
            // The window is a fixed 1280x720 area, and IsPointInside is strict, so a cursor at x 0
            // or y 0 counts as outside.
            return new Rectangle(0, 0, 1280, 720).IsPointInside(p);

        }
        

        public static int GetRandom(int from, int to)
        {
            // Random.Next excludes the upper bound: GetRandom(0,3) returns 0, 1 or 2.
            return r.Next(from, to);

        } 
        
        public static Texture2D LoadTexture(this ContentManager c, string name)
        {
            return c.Load<Texture2D>(name);

        }

        public static Point GetPoint(this MouseState m)
        {
            return new Point(m.X, m.Y);
        }

        public static Vector2 GetVector(this MouseState m)
        {
            return new Vector2(m.X, m.Y);
        }

        public static void ReinitRandom()
        {
            r = new Random(1);
        }

        public static Point GetDirectionVect(this Direction dir)
        {
            return GetDirectionVector(dir);
        }

        public static Point Invert(this Point p)
        {
            return new Point(-p.X, -p.Y);
        }

        public static Point GetDirectionVector(Direction dir)
        {
            // Any value other than the eight listed directions reaches the throw at the end.
            if (Direction.Down == dir)
                return DownVector;

            if (Direction.Up == dir)
                return UpVector;

            if (Direction.Left == dir)
                return LeftVector;

            if (Direction.Right == dir)
                return RightVector;


            if (Direction.DownLeft == dir)
                return DownLeftVector;

            if (Direction.DownRight == dir)
                return DownRightVector;

            if (Direction.UpLeft == dir)
                return UpLeftVector;

            if (Direction.UpRight == dir)
                return UpRightVector;


            throw new Exception();
        }


        /// <summary>
        /// The angles fit a texture whose unrotated art faces Down: XNA rotates clockwise on
        /// screen, so 90 degrees turns Down into Left and 180 into Up, and each diagonal sits
        /// halfway between its neighbours. A value matching no case keeps rotation 0.
        /// </summary>
        public static float GetRotation(Direction dir)
        {
            float rotation = 0;
            switch (dir)
            {
                case Direction.Down:
                    rotation = 0;
                    break;
                case Direction.Left:
                    rotation = MathHelper.ToRadians(90);
                    break;
                case Direction.Up:
                    rotation = MathHelper.ToRadians(180);
                    break;
                case Direction.Right:
                    rotation = MathHelper.ToRadians(270);
                    break;
                case Direction.DownLeft:
                    rotation = MathHelper.ToRadians(45);
                    break;
                case Direction.DownRight:
                    rotation = MathHelper.ToRadians(315);
                    break;
                case Direction.UpLeft:
                    rotation = MathHelper.ToRadians(135);
                    break;
                case Direction.UpRight:
                    rotation = MathHelper.ToRadians(225);    
                    break;
            }
            return rotation;
            
        }
        public static Point Add(this Point p, Point other)
        {
            return new Point(p.X + other.X, p.Y + other.Y);
        }

        public static Point Subtract(this Point p, Point other)
        {
            return new Point(p.X - other.X, p.Y - other.Y);
        }
        public static Vector2 Subtract(this Vector2 p, Vector2 other)
        {
            return new Vector2(p.X - other.X, p.Y - other.Y);
        }

        public static Vector2 ToVector(this Point p)
        {
            return new Vector2(p.X, p.Y);
        }

        public static Point ToPoint(this Vector2 p)
        {
            // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            return new Point((int)Math.Round(p.X,0),(int)Math.Round(p.Y,0));
        }

        public static void AddOrCreate<T, K>(this Dictionary<T, K> d, T key, K value)
        {
            // Overwrites the value when the key exists and adds it otherwise, so it never throws
            // on a duplicate key.
            if (d.ContainsKey(key))
                d[key] = value;
            else
                d.Add(key, value);
        }

        public static void DrawString(this SpriteBatch sb, SpriteFont f, string t, Vector2 pos, float scale, Color color)
        {

            // Coordinates are truncated to whole pixels and passed to the int overload below,
            // which draws at layer depth 0.5.
            sb.DrawString(f, t, (int)pos.X, (int)pos.Y, scale, color);


        }

        public static void Draw(this SpriteBatch sb, Texture2D t, int x, int y, Color color)
        {

            sb.Draw(t, new Rectangle(x, y, t.Width, t.Height), color);

        }
        public static void Draw(this SpriteBatch sb, Texture2D t, int x, int y, int w, int h)
        {
            sb.Draw(t, new Rectangle(x, y, w, h), Color.White);

        }

        public static void Draw(this SpriteBatch sb, Texture2D t, int x, int y, float rotation, SpriteEffects eff)
        {
            // The position is moved by half the texture size and the origin is set to the centre,
            // so (x, y) stays the top-left of the unrotated sprite while rotation pivots around
            // its centre; odd sizes lose half a pixel to integer division.
            sb.Draw(t, new Vector2(x + t.Width/2, y + t.Height/2), null, Color.White, rotation, new Vector2(t.Width/2, t.Height/2), 1, eff,0.5f);
        }

        public static void Draw(this SpriteBatch sb, Texture2D t, int x, int y, float rotation, SpriteEffects eff, Color color)
        {
            sb.Draw(t, new Vector2(x + t.Width / 2, y + t.Height / 2), null, color, rotation, new Vector2(t.Width / 2, t.Height / 2), 1, eff, 0.5f);
        }

        public static void Draw(this SpriteBatch sb, Texture2D t, Vector2 position, float scale, Color color)
        {
            sb.Draw(t, position,null,color,0,Vector2.Zero, scale, SpriteEffects.None,0.5f);
        }
        public static void Draw(this SpriteBatch sb, Texture2D t, Vector2 position, float scale, float rotation, Color color, bool center)
        {
            // When center is true, position marks the sprite's centre; otherwise it marks the
            // top-left corner.
            sb.Draw(t, position, null, color, rotation, center ? new Vector2(t.Width/2,t.Height/2) : Vector2.Zero, scale, SpriteEffects.None, 0.5f);
        }
        public static void Draw(this SpriteBatch sb, Texture2D t, Vector2 position, float scale, float rotation, Color color)
        {
            // The origin moves to the centre only for a nonzero rotation, so position means the
            // centre of a rotated sprite but the top-left of an unrotated one.
            if (rotation != 0)
                sb.Draw(t, position, null, color, rotation,new Vector2(t.Width/2,t.Height/2), scale, SpriteEffects.None, 0.5f);
            else
                sb.Draw(t, position, null, color, rotation, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
        }

        public static Vector4 ReturnOffset(this Vector4 v, Vector2 vec)
{
 // Z and W carry width and height, as produced by ToVector(Rectangle), so only the position is
 // shifted.
 return new Vector4(v.X+vec.X,v.Y+vec.Y,v.Z,v.W);
}

        public static List<T> DoList<T>(this T s)
        {
List<T> list = new List<T>();
list.Add(s);
return list;
        }

        public static void DrawString(this SpriteBatch sb, SpriteFont font,string text,int x, int y,float scale,Color color)
        {
            sb.DrawString(font, text, new Vector2(x, y), color, 0, Vector2.Zero, scale, SpriteEffects.None, 0.5f);       
        }

        public static Vector4 ToVector(this Rectangle r)
        {
            return new Vector4(r.X, r.Y, r.Width, r.Height);
        }

        public static bool OutsideOfBox(this Point p, int x, int y)
        {
            // Coordinates equal to zero or to the bounds count as outside, so the inside region is
            // 1..x-1 by 1..y-1.
            if (p.X <= 0 || p.Y <= 0 || p.X >= x || p.Y >= y)
                return true;

            return false;
        }
        public static Rectangle ToRectangle(this Point p, int width, int height)
        {
            return new Rectangle(p.X, p.Y, width, height);
        }
        public static Color GetPixel(this Texture2D t, int x, int y)
        {
            Rectangle area = new Rectangle(x, y, 1, 1);
            Color[] color = new Color[1];
            // Coordinates outside the texture skip GetData and return CollisionColor, so callers
            // can probe past the edges without an exception.
            if (x < t.Width && y < t.Height && x >= 0 && y >= 0)
                t.GetData<Color>(0, area, color, 0, 1);
            else
                return CollisionColor; 
            return color[0];

        }

        public static Rectangle ToRect(this Vector4 v)
        {
            return new Rectangle((int)v.X,(int)v.Y,(int)v.Z,(int)v.W);
        }

        public static Color GetPixel(this Texture2D t, Point p)
        {
            return t.GetPixel(p.X, p.Y);

        }

public static void Draw(this SpriteBatch sb, Texture2D t, int x, int y)
{

    sb.Draw(t, new Rectangle(x, y, t.Width, t.Height), Color.White);

}

        /// <summary>
        /// Walks by index and steps i back after each removal, so the element that slides into slot
        /// i is tested too; with [a, b, c] and both a and b matching, both get removed.
        /// </summary>
        internal static void RemoveAllXbox<T>(this IList<T> list, Predicate<T> p)
        {
            for (int i = 0; i < list.Count; i++)
            {
                 
                if ((p(list[i])))
                {
                    list.RemoveAt(i);
                    i--;
                }
            }
        }

        public static void Draw(this SpriteBatch sb, Texture2D t, Point point)
        {
            sb.Draw(t, new Rectangle(point.X, point.Y, t.Width, t.Height), Color.White);
        }

        public static void Draw(this SpriteBatch sb, Texture2D t, Point point, float scale)
        {
            sb.Draw(t, new Vector2(point.X, point.Y), null, Color.White, 0, Vector2.Zero, scale, SpriteEffects.None, 0.5f);
        
                        
        }

        public static int ManhattanDistance(Point a, Point b)
        {
            return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
        }

        public static int Distance(Point a, Point b)
        {
            Point v = a.Subtract(b);
            // The square root is truncated to int: (0,0) to (1,1) gives 1.414, returned as 1.
            return (int)Math.Sqrt((v.X * v.X) + (v.Y * v.Y));
            
        }

        public static Point ParsePosition(XElement sobj)
        {
            // A missing attribute makes .Value throw NullReferenceException, and non-integer text
            // makes int.Parse throw FormatException.
            return new Point(int.Parse(sobj.Attribute("x").Value), int.Parse(sobj.Attribute("y").Value));
        }
        internal static Direction InvertDirection(this Direction d)
        {
            // Each direction maps to its opposite; values outside the eight reach the
            // ArgumentException.
            if(Direction.Down == d)
                return Direction.Up;
            if (Direction.Up == d)
                return Direction.Down;
            if (Direction.Right == d)
                return Direction.Left;
            if (Direction.Left == d)
                return Direction.Right;
            if (Direction.UpLeft == d)
                return Direction.DownRight;
            if (Direction.DownRight == d)
                return Direction.UpLeft;
            if (Direction.DownLeft == d)
                return Direction.UpRight;
            if (Direction.UpRight == d)
                return Direction.DownLeft;
            throw new ArgumentException("what");
        }

        /// <summary>
        /// The example argument is used only so the compiler can infer T, which lets a list of an
        /// anonymous type be created; the list starts empty.
        /// </summary>
        internal static List<T> CreateAnonymousList<T>(T example)
        {

            return new List<T>();

        }

        internal static Vector2 GetDirectionVector(Point a, Point b)
        {
            // The vector points from b toward a.
            Point v = new Point(a.X - b.X, a.Y - b.Y);

            // Dividing by the larger magnitude scales the vector so its dominant component is
            // exactly plus or minus 1, not to unit length: a=(4,2), b=(0,0) gives (1, 0.5).
            float largest = Math.Max(Math.Abs(v.X), Math.Abs(v.Y));

            // Equal points would divide by zero, so a zero vector is returned instead.
            if (largest == 0)
                return new Vector2(0, 0);

            return new Vector2(v.X / largest, v.Y / largest);
        }

        public static T CastToAnonymous<T>(this object x, T typeHolder)
{
    // typeHolder only fixes T by inference; the cast throws InvalidCastException if x is not of
    // that type.
    return (T)x;
}

        internal static Vector2 GetDirectionVector(Vector2 a, Vector2 b)
        {
            Vector2 v = new Vector2(a.X - b.X, a.Y - b.Y);

            float largest = Math.Max(Math.Abs(v.X), Math.Abs(v.Y));

            if (largest == 0)
                return new Vector2(0, 0);

            return new Vector2(v.X / largest, v.Y / largest);
        }
        /// <summary>
        /// The larger-magnitude component picks the main direction, and the other component turns
        /// it diagonal once its magnitude exceeds 0.3. The threshold is absolute, so it suits
        /// vectors scaled like GetDirectionVector's output: (1, 0.5) gives DownRight, (1, 0.2)
        /// gives Right.
        /// </summary>
        internal static Direction GetDirectionFROMVector(Vector2 v)
        {
            // Ties in magnitude take this horizontal branch, and the zero vector ends up as Right.
            if(Math.Abs(v.X) >= Math.Abs(v.Y) )
            {
                if(v.X < 0)
                {
                    if(Math.Abs(v.Y) > 0.3f)
                    {
                        if(v.Y < 0)
                            return Direction.UpLeft;
                        else
                            return Direction.DownLeft;
                    }


                    else
                    return Direction.Left;
                }
                else
                {
                    if(Math.Abs(v.Y) > 0.3f)
                    {
                        if(v.Y < 0)
                            return Direction.UpRight;
                        else
                            return Direction.DownRight;
                    }

                    else
                    return Direction.Right;
                }
            }
                
            // NaN components fail both magnitude tests and fall through to the throw.
            if(Math.Abs(v.X) <= Math.Abs(v.Y) )
            {
                if(v.Y < 0)
                {
                    if(Math.Abs(v.X) > 0.3f)
                    {
                        if(v.X < 0)
                            return Direction.UpLeft;
                        else
                            return Direction.UpRight;
                    }


                    else
                    return Direction.Up;
                }
                else
                {
                    if(Math.Abs(v.X) > 0.3f)
                    {
                        if(v.X < 0)
                            return Direction.DownLeft;
                        else
                            return Direction.DownRight;
                    }

                    else
                    return Direction.Down;
                }
            }

            throw new Exception("");

        }

        public static Point PointFromAttributes(this XElement elem)
        {
            return new Point(int.Parse(elem.Attribute("x").Value), int.Parse(elem.Attribute("y").Value));
        }

        public static string ValueOrDefault(this XAttribute elem, string def)
        {

            
            // A missing attribute arrives as null, so def is returned for absent attributes.
            return elem != null ? elem.Value : def;

        }

        public static bool IsPointInside(this Rectangle r, Point p)
        {
            
            // All comparisons are strict, so points on any edge count as outside: rectangle
            // (0,0,10,10) rejects (0,5) and (10,5).
            if (p.X > r.X && p.X < r.X + r.Width && p.Y > r.Y && p.Y < r.Y + r.Height)
                return true;

            return false;
        }

        public static bool IsRectangleInside(this Rectangle r, Rectangle p)
        {

            // Returns true for any overlap, not only when p lies wholly within r.
            return r.Intersects(p);
        }

        public static void PrintVector(this Vector2 v, string prefix)
        {

            Console.WriteLine(prefix + ":" + v.X + " " + v.Y);
        }

        public static IEnumerable<PlayerIndex> AllPlayerIndex;

        /// <summary>
        /// Static field initializers run before this body, so r is already seeded when the list is
        /// built.
        /// </summary>
        static Utility()
        {
            var l = new List<PlayerIndex>();
            l.Add(PlayerIndex.One);
            l.Add(PlayerIndex.Two);
            l.Add(PlayerIndex.Three);
            l.Add(PlayerIndex.Four);

            AllPlayerIndex = l;
        }

        public static Rectangle ReturnOffset(this Rectangle rect, Point p)
        {

            return new Rectangle(rect.X+p.X, rect.Y+p.Y, rect.Width, rect.Height);

        }


        public static Point Multiply(this Point p, int scalar)
        {
            return new Point(p.X * scalar, p.Y * scalar);
        }

        public static void DrawRect(this SpriteBatch sb, Rectangle rect, int thickness, bool transparent = false)
        {

            // The four edge strips overlap at the corners. The interior fill uses the same colour,
            // so a non-transparent result is one solid white rectangle.
            sb.Draw(Global.WhiteRect, new Rectangle(rect.X, rect.Y, rect.Width, thickness), Color.White);
            sb.Draw(Global.WhiteRect, new Rectangle(rect.X, rect.Bottom - thickness, rect.Width, thickness), Color.White);
            sb.Draw(Global.WhiteRect, new Rectangle(rect.X, rect.Y, thickness, rect.Height), Color.White);
            sb.Draw(Global.WhiteRect, new Rectangle(rect.Right - thickness, rect.Y, thickness, rect.Height), Color.White);
            if (!transparent)
                sb.Draw(Global.WhiteRect, Inner(rect, thickness), Color.White);


        }

        static Rectangle Inner(Rectangle Position, int size)
        {
            // Insets every side by size; a size over half the width or height yields a negative
            // width or height.
            return new Rectangle(Position.X + size, Position.Y + size, Position.Width - 2 * size, Position.Height - 2 * size);
        }


        public static Point Multiply(this Point p, int scalarw, int scalarh)
        {
            return new Point(p.X * scalarw, p.Y * scalarh);
        }

        public static Point Multiply(this Point p, float scalarw, float scalarh)
        {
            // Casting truncates toward zero, unlike the float overload below, which rounds.
            return new Point((int)(p.X * scalarw), (int)(p.Y * scalarh));
        }

        public static Point Multiply(this Point p, float scalar)
        {
            return new Point((int)Math.Round(p.X * scalar, 0), (int)Math.Round(p.Y * scalar, 0));
        }

        public static int RoundToInt(this float p)
        {
            return (int)Math.Round(p, 0);
        }

        public static Point Offset(this Point p, int x, int y)
        {
            return new Point(p.X + x, p.Y + y);
        }

        public static Point Offset(this Point p, Point offset)
        {
            return new Point(p.X + offset.X, p.Y + offset.Y);
        }

        public static Vector2 Offset(this Vector2 p, float x, float y)
        {
            return new Vector2(p.X + x, p.Y + y);
        }

        public static Vector2 Offset(this Vector2 p, Point offset)
        {
            return new Vector2(p.X + offset.X, p.Y + offset.Y);
        }

        public static Rectangle ShrinkHorizontal(this Rectangle r, int percent)
        {
            // The width becomes percent of the original and X moves right by half that amount:
            // width 200 with percent 20 gives X+20 and width 40.
            return new Rectangle(r.X + (int)(r.Width*percent/200f), r.Y, (int)(r.Width*percent/100f), r.Height);
        }


        public static Vector2 Offset(this Vector2 p, Vector2 offset)
        {
            return new Vector2(p.X + offset.X, p.Y + offset.Y);
        }

        public static float Resten(this float p)
        {
            // The int cast truncates toward zero, so the fractional part keeps the sign: -1.25
            // gives -0.25.
            return p - (int)p;
        }

        public static bool FuzzyEquals(this float x, float andra, int fuzzyFactor)
        {

            // The test is strict, so a fuzzyFactor of 0 never matches.
            if (Math.Abs(x - andra) < fuzzyFactor)
                return true;

            return false;
        }

        public static float Closest(float from, float candidateA, float candidateB)
        {
            float first = from - candidateA;
            float second = from - candidateB;
            // Squared differences avoid Math.Abs; on a tie candidateA is returned.
            if (first * first > second * second)
                return candidateB;
            else
                return candidateA;
        }

        public static float Close(float from, float fromA, float fromB)
        {
            // 10000 is only the starting candidate; any in-range integer closer to from replaces
            // it. If fromB is below fromA the loop never runs and 10000 is returned.
            float decide = 10000;
            // Tries each whole number from fromA to fromB inclusive, keeping the closest. Since
            // Closest keeps its first argument on a tie, later integers win ties: from 2.5 over
            // 0..5 returns 3, and from 3.6 returns 4.
            for (int i = 0; i <= fromB - fromA; i++)
                decide = Closest(from, fromA + i, decide);
            return decide;
        }

        public static bool Intersects(this Rectangle rectangle, Vector2 circleOrigo, float radius)
        {
            //Circle is in square, return true
            if (rectangle.IsPointInside(circleOrigo.ToPoint()))
                return true;

            //The closest X coordinate to the circle
            float x = Close(circleOrigo.X, rectangle.Left, rectangle.Right);

            //The closest Y coordinate to the circle
            float y = Close(circleOrigo.Y , rectangle.Top , rectangle.Bottom );

            //The distance from the circle origo to the nearest point
            float deltaX = circleOrigo.X - x;
            // x and y are the point of the rectangle nearest the circle's centre, snapped to whole
            // pixels by Close.
            float deltaY = circleOrigo.Y - y;

            //Sqaure distnace of deltaX and deltaY
            float squareDistance = (deltaX * deltaX) + (deltaY * deltaY);

            //Test if the nearest point from circle is within circle
            return squareDistance < (radius * radius);

        }

        public static bool FuzzyEquals(this Point a, Point b, int fuzzyFactor)
        {

            // Both axes must differ by less than fuzzyFactor, so this is a square tolerance around
            // b, not a circular one.
            if (Math.Abs(a.X - b.X) < fuzzyFactor && Math.Abs(a.Y - b.Y) < fuzzyFactor)
                return true;

            return false;

        }

        public static bool FuzzyEquals(this Vector2 a, Vector2 b, float fuzzyFactor)
        {

            if (Math.Abs(a.X - b.X) < fuzzyFactor && Math.Abs(a.Y - b.Y) < fuzzyFactor)
                return true;

            return false;

        }

        public static float Distance(this Vector2 a, Vector2 b)
        {
            Vector2 v = a.Subtract(b);
            // Unlike the Point overload, the result is kept as a float rather than truncated.
            return (float)Math.Sqrt((v.X * v.X) + (v.Y * v.Y));

        }

        public static bool ToBool(this string s)
        {
            // Only the exact lowercase "true" gives true; "True", any other text and null give
            // false.
            if (s == "true")
                return true;

            return false;
        }

        internal static Direction GetDirectionFromString(string p)
        {
            // Two-letter prefixes are tested first because "dr" also starts with "d" and would
            // otherwise be read as Down. A null string throws NullReferenceException.
            if (p.StartsWith("dr"))
                return Direction.DownRight;
            if (p.StartsWith("dl"))
                return Direction.DownLeft;
            if (p.StartsWith("ur"))
                return Direction.UpRight;
            if (p.StartsWith("ul"))
                return Direction.UpLeft;
            if (p.StartsWith("d"))
                return Direction.Down;
            if (p.StartsWith("l"))
                return Direction.Left;
            if (p.StartsWith("r"))
                return Direction.Right;
            if (p.StartsWith("u"))
                return Direction.Up;
            throw new Exception("illegal direction");
        }

        internal static void ForEach<T>(this IEnumerable<T> a, Action<T> func)
        {
            // Runs the action right away on each element, unlike a lazy LINQ operator.
            foreach (var el in a)
                func(el);
        }

        internal static Direction GetRandomDirection()
        {
            // Because the upper bound is exclusive, the cast values run from 0 to 6; which
            // Direction members they name depends on the enum's declared order.
            return (Direction)GetRandom(0, 7);
        }

        internal static string FillOutWithLeadingZeroes(this int number, int length)
        {
            string ret = number.ToString();
            // Strings already at least length long are returned unchanged: 42 with length 5 gives
            // "00042".
            int diff = length - ret.Length;
            if(diff > 0)
                return new string('0', diff) + ret;
            return ret;
        }

        internal static Vector2 RandomVector(int minX, int maxX, int minY, int maxY)
        {
            // Components are whole numbers, with each maximum excluded.
            return new Vector2(GetRandom(minX, maxX), GetRandom(minY, maxY));
        }

        internal static bool GetRandomTrue(int p)
        {
            // Returns true with probability 1/p: p of 4 gives 25 percent, and p of 1 always gives
            // true.
            return GetRandom(0, p) == 0;
        }
    }

}
