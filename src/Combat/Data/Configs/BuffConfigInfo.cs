/*
 * Maps one buff entry from JSON to its id plus an untyped parameter object kept as a JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Galletor.Hunter.Combat.Data;

namespace Galletor.Hunter.Combat.Data.Configs
{
    public class BuffConfigInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("param")]
        public JObject Parameter { get; set; }
    }
}
