/*
 * Declares one parameterless Update method that implementers supply.
 */
using Parkza.Model;
namespace Parkza
{
    public interface Updatable
    {
        void Update();
    }
}
