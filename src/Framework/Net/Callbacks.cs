/*
 * Callback signatures for raw HTTP text and error results, and for parsed game responses that
 * return a bool.
 */
namespace Galletor.Hunter.Framework.Net
{
    public delegate void HttpResponseHandler (string text, string error);

    public delegate bool GameResponseHandler(GameResponse response);
}
