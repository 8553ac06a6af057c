namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Empty interface; it declares no members for implementers to supply.
    /// </summary>
    internal interface IXmlNode
    {
    }
}
