/*
 * Lets callers render, update or size a NullSafeView through a reference that may be null.
 * Extension calls are static, so a null receiver draws nothing, updates nothing and reports 0 for
 * width and height.
 */
using Microsoft.Xna.Framework.Graphics;
using Parkza.Engine;

namespace Parkza.Engine
{
    static class NullSafeExtensions
    {
        internal static void RenderNullSafe<T>(this T b, SpriteBatch sb) where T : NullSafeView
        {
            if (b != null)
                b.renderHidden(sb);
        }

        internal static void UpdateNullSafe<T>(this T b)where T : NullSafeView
        {
            if (b != null)
                b.updateHidden();
        }

        internal static int Width<T>(this T b) where T : NullSafeView
        {
            if (b != null)
            {
                return b.widthHidden;
            }
            return 0;
        }

        internal static int Height<T>(this T b) where T : NullSafeView
        {
            if (b != null)
            {
                return b.heightHidden;
            }
            return 0;
        }
    }
}
