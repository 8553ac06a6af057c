/*
 * Server addresses are static fields read from environment variables when the type initializes.
 * CHATPORT is 0 when its variable is missing or not an integer, and CDNROOT and ACTIVEROOT start
 * null.
 */
using System;

namespace Galletor.Hunter.Framework.Config
{
    /// <summary>
    /// 运行时地址：游戏服（选服后设为服务器地址）、资源 CDN、聊天服。
    /// 初值可由环境变量 HUNTER_HTTPROOT、HUNTER_CHATHOST、HUNTER_CHATPORT 给出
    /// </summary>
    public static class Config
    {
        public static string HTTPROOT = Environment.GetEnvironmentVariable("HUNTER_HTTPROOT");
        public static string CDNROOT;
        public static string ACTIVEROOT;
        public static string CHATHOST = Environment.GetEnvironmentVariable("HUNTER_CHATHOST");
        public static int CHATPORT = int.TryParse(Environment.GetEnvironmentVariable("HUNTER_CHATPORT"), out var port) ? port : 0;
    }
}
