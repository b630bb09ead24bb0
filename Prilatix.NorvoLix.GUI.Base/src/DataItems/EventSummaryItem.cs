/*
 * Plain holder for one aggregated event line: how often it occurred, its headline, its type and
 * its service flag.
 */
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class EventSummaryItem
    {
        public int Occurances { get; set; }

        public string Headline { get; set; }

        public EventType Type { get; set; }

        public bool Service { get; set; }
    }
}
