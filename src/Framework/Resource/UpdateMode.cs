/*
 * Three resource update modes, with implicit values 0 to 2 in declared order.
 */
namespace Galletor.Hunter.Framework.Resource
{
    public enum UpdateMode
    {
        //全量模式
        FullClient,
        //动态资源模式
        Dynamic,
        //本地优先模式
        LocalFirstMode
    }
}
