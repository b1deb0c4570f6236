using Parkza.States;
using Microsoft.Xna.Framework.Input;
using System.Xml.Linq;

namespace Parkza
{
  public static class Program
  {
    static void Main(string[] args)
    {
      // The normal start clears test mode; StartGame sets it together with Level.
      MapTestMode = false;
      using (Game1 game = new Game1())
      {
      VirtualGamePads.Attach(game);
      game.Run();
      }
    }

    /// <summary>
    /// Blocks until the game exits, then disposes content only after the music has been stopped.
    /// </summary>
    public static void StartGame(XElement elem)
    {
      Level = elem;
      MapTestMode = true;
      using (Game1 game = new Game1())
      {
        VirtualGamePads.Attach(game);
        game.Run();
        Game1.SoundSystem.StopMusic();
      }
      ContentRepository.Dispose();
    }

    public static XElement Level
    {
      get;
      set;
    }

    public static bool MapTestMode
    {
      get;
      set;
    }
  }
}
