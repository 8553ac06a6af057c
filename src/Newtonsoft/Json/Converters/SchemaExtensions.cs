/*
 * Small Json.NET support types spread across several namespaces. They include XML node wrappers
 * used by the converters, enums for date handling and schema ids, and a validation event delegate.
 * There are also contract and value-provider interfaces, plus utility delegates and interfaces
 * that expose the collection they wrap.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Specifies the state of the XML declaration.
    /// </summary>
    internal interface IXmlDeclaration : IXmlNode
    {
        /// <summary>
        /// Gets the XML declaration version.
        /// </summary>
        /// <value>The XML declaration version.</value>
        string Version { get; }

        /// <summary>
        /// Gets or sets the XML declaration encoding.
        /// </summary>
        /// <value>The XML declaration encoding.</value>
        string Encoding { get; set; }

        /// <summary>
        /// Gets or sets the XML declaration standalone.
        /// </summary>
        /// <value>The XML declaration standalone.</value>
        string Standalone { get; set; }
    }
    /// <summary>
    /// XML element wrapper: attributes are attached as IXmlNode values, and a namespace prefix is
    /// looked up by its URI.
    /// </summary>
    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceURI);
    }

    /// <summary>
    /// Names the DateTime handling modes, with explicit values 0 to 3.
    /// </summary>
    public enum JsonDateTimeSerializationMode
    {
        Local = 0,
        Utc = 1,
        Unspecified = 2,
        RoundtripKind = 3,
    }
}
namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// Choices for an undefined schema id: none, the type name, or the assembly-qualified name.
    /// </summary>
    public enum UndefinedSchemaIdHandling
    {
        None = 0,
        UseTypeName = 1,
        UseAssemblyQualifiedName = 2,
    }
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// Maps a .NET Type to the JsonContract that describes how that type is serialized.
    /// </summary>
    public interface IContractResolver
    {
        JsonContract ResolveContract(Type type);
    }
    internal interface IMetadataTypeAttribute
    {
        Type MetadataClassType { get; }
    }
    /// <summary>
    /// Reads and writes a member value on a given target object.
    /// </summary>
    public interface IValueProvider
    {
        void SetValue(object target, object value);
        object GetValue(object target);
    }
    public delegate object ObjectConstructor<T>(params object[] args);
}
namespace Newtonsoft.Json.Utilities
{
    internal delegate T Creator<T>();
    public delegate object D1();
    /// <summary>
    /// Non-generic dictionary that also exposes the object it wraps.
    /// </summary>
    internal interface IWrappedDictionary : System.Collections.IEnumerable, System.Collections.ICollection, System.Collections.IDictionary
    {
        object UnderlyingDictionary { get; }
    }
    internal interface IWrappedList : System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
    {
        object UnderlyingList { get; }
    }
    internal interface IWrappedCollection : System.Collections.IEnumerable, System.Collections.IList, System.Collections.ICollection
    {
        object UnderlyingCollection { get; }
    }
    /// <summary>
    /// Calls a method on target with a variable argument list and returns the result as TResult.
    /// </summary>
    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
