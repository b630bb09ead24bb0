/*
 * The device contract: live values keyed by name, connection mode, and identity data such as
 * family, variant, revision, serial numbers, versions and production date; CoolingDevice
 * implements it.
 */
using System;
using Prilatix.Base.ExtendedContainer;

namespace Prilatix.NorvoLix.Model.Devices
{
    public interface IDevice
    {
        SerializableDictionary<string, Datapoint<Double>> Values { get; set; }
        CommunicationMode Mode { get; set; }
        string SerialNumber { get; set; }

        int DeviceFamily { get; set; }
        int DeviceVariant { get; set; }
        long DeviceRevision { get; set; }
        int DeviceControlerModuleSerialNumber { get; set; }
        Version DeviceFirmwareVersion { get; set; }
        string DeviceIdentCode { get; set; }
        Version DeviceApplicationVersion { get; set; }
        Version HardwareVersion { get; set; }
        Version DeviceFirmwareDisplayVersion { get; set; }
        Version DeviceSoftwareDisplayVersion { get; set; }
        Version HardwareDisplayVersion { get; set; }
        DateTime ProductionDate { get; set; }
        /// <summary>
        /// Read-only; in CoolingDevice it is true only when family, variant and revision are all
        /// zero.
        /// </summary>
        Boolean IsUnspecified { get; }

    }
}
