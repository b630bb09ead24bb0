/*
 * Generic contract whose OnEventHandler receives one event of type TEventType.
 */
namespace Prilatix.NorvoLix.GUI.Base.EventAggregator
{
  public interface ISubscriber<TEventType>
  {
    void OnEventHandler(TEventType e);
  }
}
