/*
 * Class-level attribute that records a required prefab path, which must not be null, plus a
 * Bundled flag that can be set where the attribute is applied.
 */
using System;

namespace Galletor.Hunter.Framework
{
    /// <summary>
    /// 需要资源包属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequirePrefabAttribute : Attribute
    {
        public RequirePrefabAttribute(string path)
        {
            if (path == null) { throw new ArgumentNullException("path"); }
            Path = path;
        }

        public bool Bundled { get; set; }
        public string Path { get; private set; }
    }
}
