namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 数据模型的标记
    /// </summary>
    public interface IModel
    {
    }
}
