/*
 * Plain record of one artifact reward entry by type and level; it holds data only and has no
 * logic.
 */
using LitJson;

namespace Galletor.Hunter.Model.VO.Common
{
	public class ArtifactRewardVO
	{
        public int sid;
        public int type;
        public int artifact_id;
        public int level;
        public string name;
        public string item_id;

        public ArtifactRewardVO() { }
	}
}
