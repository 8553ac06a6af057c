/*
 * Record of one endless-mode level with its NPC, rewards and power.
 */
using LitJson;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Model.VO.Common
{
    public class EndlessConfig
    {
        public int id;
        public int npc_id;
        public int level;
        public int item;
        public int gold;
        public int diamond;
        public int exp;

        public int power;

        public EndlessConfig()
        { }

        public NpcVO NpcVO
        {
            get
            {
                // Looks the NPC up in the static data by npc_id on every access; nothing is cached
                // here.
                return Singleton<Util.StaticHttpData>.Instance.GetNpc(npc_id);
            }
        }
    }
}
