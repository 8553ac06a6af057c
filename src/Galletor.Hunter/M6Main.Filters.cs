using Galletor.Hunter.Controller.Application;

namespace Galletor.Hunter
{
    public partial class M6Main
    {
        /// <summary>
        /// 请求过滤器与状态处理（SameIdLogin、ServerIsUnderMaintenance、SessionExpired ...）
        /// </summary>
        partial void RegisterFilters()
        {
            FilterController.Instance.Initialize();
        }
    }
}
