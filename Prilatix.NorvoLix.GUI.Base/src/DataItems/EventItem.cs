/*
 * Wraps a device event for display, exposing its type, service flag, code, a localized headline
 * and a time text.
 */
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;
using System.Globalization;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class EventItem : PropertyChangedSupport
    {
        private readonly Event _event;

        public EventItem(Event e)
        {
            _event = e;
        }

        public string Headline
        {
            get
            {
                // The resource name is built from the code's type name and value; if the lookup
                // returns null or empty, the raw code name is shown.
                string result = Resources.ResourceManager.GetString($"{_event.Code.GetType().Name}_{_event.Code}", CultureInfo.CurrentCulture);
                return !string.IsNullOrEmpty(result)
                    ? result
                    : _event.Code.ToString();
            }
        }

        public EventType Type => _event.Type;

        public bool Service => _event.Service;

        /// <summary>
        /// Events from before a reboot carry only a time span, printed as days:hours:minutes, such
        /// as 01:02:03.
        /// </summary>
        public string TimeString => !_event.BeforeReboot
            ? _event.Timestamp.ToString(CultureInfo.CurrentCulture)
            : _event.TimeSpan.ToString(@"dd\:hh\:mm");

        public EventCode EventCode => _event.Code; 

        /// <summary>
        /// The numeric event code in parentheses, such as "(12)".
        /// </summary>
        public string EventSource => $"({(int)_event.Code})";
    }
}
