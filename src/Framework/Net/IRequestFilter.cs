/*
 * Request filters carry an integer priority and act on a RequestContext.
 */
namespace Galletor.Hunter.Framework.Net
{
    public interface IRequestFilter
    {
        int Priority { get; }

        void Filter(RequestContext context);
    }
}
