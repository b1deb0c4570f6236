/*
 * Lets scripts look up level objects by ID. It searches the current level's balls, ball spawners,
 * power-up spawners, shots, power-ups, platforms and ladders in that order, and returns the first
 * match, or null when there is no level or no match.
 */
using System.Linq;
using Scripting;

namespace Parkza
{
    public class Universe : IGetObject
    {
        public Level CurrentLevel { get; set; }


        public object GetObjectById(int id)
        {
            if (CurrentLevel == null)
                return null;
            return CurrentLevel.Balls.Cast<GameObject>().Concat(CurrentLevel.Ballspawners).Concat(CurrentLevel.Powerupspawners)
                .Concat(CurrentLevel.Shots).Concat(CurrentLevel.PowerUps).Concat(CurrentLevel.Platform).Concat(CurrentLevel.Ladders)
                .FirstOrDefault(p => p.ID == id);
        }
        public object GetObjectById(string id)
        {
            try
            {
                // A string that does not parse as an integer returns null instead of throwing.
                return GetObjectById(int.Parse(id));
            }
            catch
            {
                return null;
            }
        }

        public object GetObjectByName(string name)
        {
            // Name lookup always returns null.
            return null;
        }
    }
}
