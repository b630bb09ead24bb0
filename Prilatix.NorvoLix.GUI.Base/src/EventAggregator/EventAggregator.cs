using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Prilatix.NorvoLix.GUI.Base.EventAggregator
{
    /// <summary>
    /// Delivers a published message to every subscriber that implements ISubscriber of the
    /// message type. Subscribers are held weakly, so a page that is dropped stops receiving.
    /// A synchronous publish delivers inside the call; otherwise delivery is posted to the
    /// synchronization context the aggregator was made on (the UI thread), or to the thread pool.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private static readonly Lazy<EventAggregator> _instance = new Lazy<EventAggregator>(() => new EventAggregator());

        private readonly List<WeakReference> _subscribers = new List<WeakReference>();
        private readonly SynchronizationContext _context;

        public static EventAggregator Instance => _instance.Value;

        public EventAggregator()
        {
            _context = SynchronizationContext.Current;
        }

        public void SubsribeEvent(object subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Add(new WeakReference(subscriber));
            }
        }

        public void PublishEvent<TEventType>(TEventType eventToPublish)
        {
            PublishEvent(eventToPublish, false);
        }

        public void PublishEvent<TEventType>(TEventType eventToPublish, bool synchron)
        {
            if (synchron)
            {
                Deliver(eventToPublish);
            }
            else if (_context != null)
            {
                _context.Post(_ => Deliver(eventToPublish), null);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(_ => Deliver(eventToPublish));
            }
        }

        private void Deliver<TEventType>(TEventType eventToPublish)
        {
            List<ISubscriber<TEventType>> receivers;
            lock (_subscribers)
            {
                _subscribers.RemoveAll(s => !s.IsAlive);
                receivers = _subscribers.Select(s => s.Target).OfType<ISubscriber<TEventType>>().ToList();
            }

            foreach (var receiver in receivers)
            {
                receiver.OnEventHandler(eventToPublish);
            }
        }
    }
}
