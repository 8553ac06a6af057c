/*
 * Contract for objects that expose a parameterless Update step.
 */
namespace Galletor.Hunter.Framework
{
    public interface IUpdatable
    {
        void Update();
    }
}
