// Example: does a level editor's part in a map test, and no more: starts the game in map-test mode
// with a small level and returns when the game ends.
using System.Xml.Linq;

namespace MapTest
{
  static class Program
  {
    static void Main(string[] args)
    {
      Parkza.Program.StartGame(new XElement("level", new XAttribute("name", "test")));
    }
  }
}
