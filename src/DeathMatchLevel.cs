/*
 * Holds a deathmatch level's display name together with the script identifier used to start that
 * level.
 */
namespace Parkza
{
    internal class DeathMatchLevel
    {
        public DeathMatchLevel(string name, string script)
        {
            Name = name;
            Script = script;
        }

        public string Name
        {
            get;
            set;
        }

        public string Script
        {
            get;
            set;
        }
    }
}
