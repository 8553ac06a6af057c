namespace Galletor.Hunter.Controller.Package
{
    /// <summary>
    /// None = 0 is the default; Book here is 2, while ConsumeSubType.Book is 4.
    /// </summary>
    public enum MaterialSubType
    {
        /// <summary>
        /// none
        /// </summary>
        None = 0,

        /// <summary>
        /// 强化石
        /// </summary>
        Special = 1,

        /// <summary>
        /// 符文书
        /// </summary>
        Book = 2,

        /// <summary>
        /// 神力祭坛 
        /// </summary>
        GodSacrifice = 3
    }
}
