/*
 * Contract for a handler identified by a string key that receives LitJson data.
 */
using LitJson;

namespace Galletor.Hunter.Controller.Application.SystemHandlers
{
    public interface ISystemHandler
    {
        string Key { get; }

        void Handle(JsonData data);
    }
}
