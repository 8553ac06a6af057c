namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// Starts at 1; Book here is 4, while MaterialSubType.Book is 2.
    /// </summary>
    public enum ConsumeSubType
    {
        /// <summary>
        /// 状态
        /// </summary>
        Status = 1,

        /// <summary>
        /// 体力
        /// </summary>
        Texp = 2,

        /// <summary>
        /// 货币包
        /// </summary>
        Wallet = 3,

        /// <summary>
        /// 符文书 
        /// </summary>
        Book = 4
    }
}
