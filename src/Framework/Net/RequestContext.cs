/*
 * Carries a request and its response between filters and the HTTP callback.
 */
namespace Galletor.Hunter.Framework.Net
{
	public class RequestContext
	{
		public HttpRequest Request { get; set; }
		public GameResponse Response { get; set; }
	}
}
