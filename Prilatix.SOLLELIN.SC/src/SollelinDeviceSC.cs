/*
 * Part of the SC cooling device class, holding its configuration maps, device info and update
 * bookkeeping fields. LoadDeviceInfo refreshes DeviceInfo inside an open/close connection pair,
 * and Report builds an update report from that info.
 */
using System.Collections.Generic;
using RData = Prilatix.NorvoLix.Model.Devices;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Firmware;

namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        public IDictionary<RData.ValueDefinition, AbstractSOLLELINVariable> Configuration;
        public IDictionary<RData.ValueDefinition, RdVariableSC> NetworkConfiguration;

        // Info

        public SollelinDeviceInfoSC DeviceInfo;
        private RdUpdateReport _report;
        public override void LoadDeviceInfo()
        {
            OpenConnection();
            DeviceInfo.Reload();
            CloseConnection();
        }
        
        public override RdUpdateReport Report
        {
            get
            {
                // The report is built once, on first read, from the current DeviceInfo. Later
                // reads return the same object even after LoadDeviceInfo, until the setter
                // replaces it. Setting null makes the next read rebuild it.
                if (_report == null)
                {
                    _report = new RdUpdateReport();
                    _report.SetDeviceInfo(DeviceInfo.DeviceName.ActualValueAsString, DeviceInfo.IdentCode, DeviceInfo.OrderNumber.ActualValueAsString,
                        DeviceInfo.FirmwareVersion, DeviceInfo.ApplicationVersion, DeviceInfo.Family.ActualValueAsString, DeviceInfo.Variant.ActualValueAsString,
                        DeviceInfo.Revision.ActualValueAsString);
                }
                return _report;
            }
            set
            {
                // Any report assigned here is returned as is; it is not filled from DeviceInfo.
                _report = value;
            }
        }

        private int ExpectedHistoricalUpdateCounter;
        private int ExpectedEventlogUpdateCounter;
        private SollelinDeviceStateEnum _deviceState;
        public bool IsUpdateRunning;

        private int _updateProgress;
        private int _updateSubProgress;
        private SollelinUpdateState _updateState;
    }
}
