/*
 * Contract for a handler bound to one StatusCode, run through Handle.
 */
using Galletor.Hunter.Model.Application;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public interface IStatusHandler
    {
        StatusCode Code { get; }

        void Handle();
    }
}
