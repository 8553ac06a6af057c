namespace Galletor.Hunter.Framework.Net
{
    /// <summary>
    /// GameResponse.code 的取值
    /// </summary>
    public static class ResponseCode
    {
        /// <summary>
        /// Set locally for unparsable bodies, transport errors and timeouts, not only when the
        /// server sends it.
        /// </summary>
        public const int ServerError = -1;
    }
}
