/*
 * Filter priority levels, with implicit values 0 to 3 in declared order.
 */
namespace Galletor.Hunter.Framework.Net
{
    public enum RequestFilterPriority
    {
        Lowest,
        NetMock,
        Loading,
        Highest
    }
}
