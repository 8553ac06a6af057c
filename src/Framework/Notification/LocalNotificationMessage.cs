namespace Galletor.Hunter.Framework.Notification
{
    /// <summary>
    /// 本地通知
    /// </summary>
    public class LocalNotificationMessage
    {
    }
}
