namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// GameResponse.code 的取值
    /// </summary>
    public static class ResponseCode
    {
        public const int OK = 0;
        public const int ServerError = -1;
    }
}
