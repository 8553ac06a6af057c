//SetPropertyAttribute  编辑器特性: 在 Inspector 中改字段时经属性赋值, 运行时无行为
namespace Galletor.Hunter.View.Package
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SetPropertyAttribute : System.Attribute
    {
        /// <summary>
        /// The name argument is discarded; the attribute only marks the field.
        /// </summary>
        public SetPropertyAttribute(string name)
        {
        }
    }
}
