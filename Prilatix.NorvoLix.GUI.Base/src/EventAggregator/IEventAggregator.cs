/*
 * Contract for registering subscriber objects and publishing typed events, with an overload taking
 * a boolean synchron flag.
 */
namespace Prilatix.NorvoLix.GUI.Base.EventAggregator
{
  public interface IEventAggregator
  {
    void SubsribeEvent(object subscriber);
    void PublishEvent<TEventType>(TEventType eventToPublish);
    void PublishEvent<TEventType>(TEventType eventToPublish, bool synchron);
  }
}
