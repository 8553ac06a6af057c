namespace Galletor.Hunter.Model.Package
{
    /// <summary>
    /// 服务器返回的包裹变化（packageChange）
    /// </summary>
    public class PackageChangeVO
    {
        /// <summary>
        /// Any of these arrays may be null; ModifyPackage skips null ones.
        /// </summary>
        public PackageInfoVO[] addItems;
        public PackageInfoVO[] updateItems;
        public PackageInfoVO[] delItems;
    }
}
