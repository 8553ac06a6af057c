namespace SevenZip
{
    /// <summary>
    /// Provides the fields that represent properties idenitifiers for compressing.
    /// (No identifier is named by the code here; ISetCoderProperties takes them as a type only.)
    /// </summary>
    public enum CoderPropID
    {
    }
}
