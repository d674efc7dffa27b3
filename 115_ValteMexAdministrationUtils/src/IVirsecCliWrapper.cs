/*
 * Exposes a start and stop pair for a wrapped command-line component.
 */
namespace ValteMex.Administration.Utils
{
    public interface IVirsecCliWrapper
    {
        void Start();
        void Stop();
    }
}
