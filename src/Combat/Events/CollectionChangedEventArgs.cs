/*
 * Two kinds of change a collection event can report: add or remove.
 */
namespace Galletor.Hunter.Combat.Events
{
    public enum CollectionChangeMethod
    {
        Add,
        Remove
    }
}
