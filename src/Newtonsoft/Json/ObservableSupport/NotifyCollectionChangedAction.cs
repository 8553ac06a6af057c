/*
 * Collection change kinds, with implicit values 0 to 4 in declared order.
 */
namespace Newtonsoft.Json.ObservableSupport
{
  public enum NotifyCollectionChangedAction
  {
    Add,
    Remove,
    Replace,
    Move,
    Reset
  }
}
