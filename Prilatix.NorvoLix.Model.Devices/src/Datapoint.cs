using System;
using Prilatix.Base.ExtendedContainer;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class Datapoint<T>
    {
        /// <summary>
        /// MinValue marks a datapoint that has not been read yet; history starts empty and is never
        /// null.
        /// </summary>
        public Datapoint()
        {
            Timestamp = DateTime.MinValue;
            HistoricalValues = new SerializableDictionary<DateTime, HistoryPoint>();
        }
        public event Action<ValueDefinition> ValueChanged;
        public ValueDefinition Definition;
        public string Name { get; set; }
        public DateTime Timestamp { get; set; }
        public string Displayname { get; set; }
        public Unit Unit { get; set; }
        public T Value { get; set; }
        public SerializableDictionary<DateTime, HistoryPoint> HistoricalValues { get; set; }

        /// <summary>
        /// Takes a new reading as the current value, keeps it in the history under its time and
        /// tells the subscribers which value changed.
        /// </summary>
        public void AddValue(T value, DateTime time, TimeSpan upTime)
        {
            Value = value;
            Timestamp = time;
            HistoricalValues[time] = new HistoryPoint { Value = Convert.ToDouble(value), Date = time, OperatingTime = upTime };
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(Definition);
            }
        }
    }
}
