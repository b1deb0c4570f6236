using Parkza.Scripting;

namespace Parkza
{
    public class Universe : IGetObject
    {
        public Level CurrentLevel { get; set; }


        public object GetObjectById(int id)
        {
            return null;
        }
        public object GetObjectById(string id)
        {
            try
            {
                return GetObjectById(int.Parse(id));
            }
            catch
            {
                return null;
            }
        }

        public object GetObjectByName(string name)
        {
            return null;
        }
    }
}
