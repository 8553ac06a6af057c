/*
 * Maintenance status reuses the whole SessionExpired flow, with its own code and message key.
 */
using Galletor.Hunter.Model.Application;

namespace Galletor.Hunter.Controller.Application.StatusHandlers
{
    /// <summary>
    /// 服务器维护：提示后回到开始，同会话过期
    /// </summary>
    public class ServerIsUnderMaintenance : SessionExpired
    {
        public override StatusCode Code { get { return StatusCode.ServerIsUnderMaintenance; } }

        protected override string MessageKey { get { return "error_888"; } }
    }
}
