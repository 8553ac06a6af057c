namespace Galletor.Hunter.Model.Login
{
    /// <summary>
    /// 随机名字表（StaticData name）的一行
    /// </summary>
    public class NameVO
    {
        public int sex;
        public string first;
        public string last;
    }
}
