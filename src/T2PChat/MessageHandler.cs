using T2PChat.Data.Messages;

namespace T2PChat
{
    /// <summary>
    /// 消息处理器，用于处理接收到的类型为{T}的消息。
    /// </summary>
    /// <typeparam name="T">消息类型</typeparam>
    /// <param name="message">要处理的消息</param>
	public delegate void MessageHandler<in T>(T message) where T : Message;
}
