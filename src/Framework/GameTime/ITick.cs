/*
 * Contract for objects advanced by an elapsed time passed as a float.
 */
namespace Galletor.Hunter.Framework.GameTime
{
    public interface ITick
    {
        void Tick(float deltatime);
    }
}
