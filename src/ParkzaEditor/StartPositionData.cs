/*
 * A plain data holder that pairs a start point with a number; both can be set together or through
 * the properties.
 */
using Microsoft.Xna.Framework;

namespace ParkzaEditor
{
    public class StartPositionData
    {
        public StartPositionData() { }
       
        public Point Position { get; set; }
        public int Lopnummer { get; set; }
        public StartPositionData(Point pos, int lopnummer)
	    {
            Position = pos;
            Lopnummer = lopnummer;
	    }
    }
}
