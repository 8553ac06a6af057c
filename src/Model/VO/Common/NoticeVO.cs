namespace Galletor.Hunter.Model.VO.Common
{ 
    /// <summary>
    /// Plain row of id, type and text.
    /// </summary>
    public class NoticeVO
    {
        public int id;
        public int type;
        public string desc;
    }
}
