/*
 * One stored sample: value, time, device operating time, and whether it was taken before the last
 * reboot. OperatingTime goes to XML as an xs:duration string through XmlOperatingTime.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public class HistoryPoint
    {
        public HistoryPoint() { }

        public HistoryPoint(double value, DateTime newTime, TimeSpan upTime, DateTime lastRebootTimeStamp)
        {
            Value = value;
            Date = newTime;
            OperatingTime = upTime;
            // Only a time strictly earlier than the reboot counts as before; a sample stamped
            // exactly at the reboot counts as after.
            BeforeReboot = newTime < lastRebootTimeStamp;
        }

        [XmlIgnore]
        public TimeSpan OperatingTime { get; set; }
        /// <summary>
        /// XmlConvert writes ISO 8601 durations, e.g. 90 minutes becomes "PT1H30M", and parses them
        /// back on read.
        /// </summary>
        [XmlElement("OperatingTime", DataType = "duration"), DefaultValue("")]
        public string XmlOperatingTime
        {
            get => XmlConvert.ToString(OperatingTime);
            set => OperatingTime = XmlConvert.ToTimeSpan(value);
        }

        public DateTime Date { get; set; }
        public double Value { get; set; }

        public Boolean BeforeReboot { get; set; }

    }
}
