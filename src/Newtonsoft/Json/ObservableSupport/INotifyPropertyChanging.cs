/*
 * Lets an object publish a PropertyChanging event to its subscribers.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public interface INotifyPropertyChanging
  {
    event PropertyChangingEventHandler PropertyChanging;
  }
}
