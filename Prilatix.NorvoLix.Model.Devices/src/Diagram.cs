/*
 * A named list of datapoints together with a From/To time range.
 */
using System;
using System.Collections.Generic;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class Diagram
    {
        public string Name { get; set; }
        public IList<Datapoint<object>> Datapoints { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
