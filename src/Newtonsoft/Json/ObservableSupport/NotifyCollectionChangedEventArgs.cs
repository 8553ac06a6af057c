namespace Newtonsoft.Json.ObservableSupport
{
  /// <summary>
  /// Event argument type carrying nothing beyond System.EventArgs itself.
  /// </summary>
  public class NotifyCollectionChangedEventArgs : System.EventArgs
  {
  }
}
