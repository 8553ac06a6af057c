/*
 * Caches a login payload together with the chosen server's id and address.
 */
namespace Galletor.Hunter.Model.VO.User
{
	public class UserCacheVO
	{
		public SppPuinfo puinfo;
		public int ServerId;
		public string ServerUrl;
	}
}
