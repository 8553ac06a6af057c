/*
 * Pairs an artifact record with a weapon quality number so both travel as one argument. Unit
 * builds one from static data and uses quality 0 when no weapon id is set.
 */
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.Combat.Data
{
    public class EquipmentInfo
    {
        #region Constructors

        public EquipmentInfo(ArtifactVO artifactVO, int weaponQuality)
        {
            this.ArtifactVO = artifactVO;
            this.WeaponQuality = weaponQuality;
        }

        #endregion

        #region Properties

        public ArtifactVO ArtifactVO;
        public int WeaponQuality;

        #endregion
    }
}
