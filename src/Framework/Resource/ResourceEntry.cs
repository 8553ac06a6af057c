/*
 * Holds the resources registered for one asset path, keyed by type name, so the same path can
 * belong to different packages for different types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galletor.Hunter.Framework.Resource
{
    /// <summary>
    /// 资源条目
    /// </summary>
    public class ResourceEntry
    {
        readonly Dictionary<string, Resource> mResources = new Dictionary<string, Resource>();

        public void Add(string type,Resource res)
        {
            // Throws on a duplicate type name.
            mResources.Add(type, res);
        }

        public bool TryGetResource(Type type, out Resource resource)
        {
            resource = getResource(type);
            return resource != null;
        }

        #region Private
        private Resource getResource(Type type)
        {
            Resource res;
            // A request for Object or object takes the first entry in the dictionary's enumeration
            // order, whatever its type.
            if (type == typeof(UnityEngine.Object) || type == typeof(object))
            {
                var enumerator = mResources.GetEnumerator();
                enumerator.MoveNext();
                return enumerator.Current.Value;
            }
            // Type.ToString() gives the full name, e.g. "UnityEngine.Texture2D", so the JSON type
            // strings must use that form.
            if (mResources.TryGetValue(type.ToString(), out res))
            {
                return res;
            }
            return null;
        }
        #endregion
    }
}
