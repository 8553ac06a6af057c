/*
 * Result of checking a resource: not yet checked, up to date, or failed.
 */
namespace Galletor.Hunter.Framework.Resource
{
    public enum ResourceStatus
    {
        Unchecked,
        UpToDate,
        Failed
    }
}
