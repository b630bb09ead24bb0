/*
 * Event classes None, Service and Alarm, as Event.Type returns them.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum EventType
    {
        None,
        Service,
        Alarm
    }
}
