/*
 * Four HUD corner slots; LifeHud casts player ids 0 to 3 into them.
 */
namespace Parkza.View
{
    public enum PositionEnum : short
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
    }
}
