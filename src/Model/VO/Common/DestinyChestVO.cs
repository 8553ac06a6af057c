/*
 * Plain record of one chest entry with its item text and chance.
 */
namespace Galletor.Hunter.Model.VO.Common
{
    public class DestinyChestVO
    {
        public int sid;
        public int type;
        public string item;
        public int chance;

        public DestinyChestVO() { }

    }
}
