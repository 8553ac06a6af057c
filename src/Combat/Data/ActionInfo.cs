/*
 * A node of the combat log whose actions nest through from, to and effect. ToString writes compact
 * JSON that leaves out null and zero fields.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Galletor.Hunter.Combat.Data
{
    public class ActionInfo {

        public int action;

        public ActionInfo[] effect;

        public ActionInfo from;

        public string id;

        public int val;

        public ActionInfo[] to;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.None,
                new JsonSerializerSettings {DefaultValueHandling = DefaultValueHandling.Ignore});
        }
    }   
}
