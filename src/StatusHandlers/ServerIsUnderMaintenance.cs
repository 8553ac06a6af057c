using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Application;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    public class ServerIsUnderMaintenance : IStatusHandler
    {
        public StatusCode Code { get { return StatusCode.ServerIsUnderMaintenance; } }

        public void Handle()
        {
        }
    }
}
