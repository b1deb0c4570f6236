/*
 * Holds the global world state, which Game1 sets to Normal when loading content.
 */
namespace Parkza
{
  static class world
  {
    public static WorldState CurrentState
    {
      get;
      set;
    }
  }
}
