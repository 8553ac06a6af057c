/*
 * Reads a player's combat config into its action and buff entry arrays, keyed "actions" and
 * "buffs".
 */
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class CombatPlayerConfigInfo
    {
        [JsonProperty("actions")]
        public ActionConfigInfo[] ActionConfigs;

        [JsonProperty("buffs")]
        public BuffConfigInfo[] BuffConfigs;
    }
}
