/*
 * Anti-addiction age status: 0 for no data, 1 for adult, 2 for child.
 */
namespace Galletor.Hunter.Platform.VO
{
    public enum AntiAddictionMode
    {
        NOUSERDATA = 0,
        ADULT = 1,
        CHILD = 2
    }
}
