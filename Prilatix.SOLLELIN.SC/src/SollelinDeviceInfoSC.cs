/*
 * Collects the identity and version variables of one device and reads them all over the parent's
 * connection in Reload. The private Variables list holds the same objects as the public fields, so
 * a Reload updates the values that the properties read. IdentCode, ProductionDate, IsUnspecified
 * and the version properties assemble their results from each variable's ActualValue, so they
 * reflect the last Reload. The error and temperature fields are not in the list, and this class
 * never assigns them, so Reload never reads them.
 */
using System;
using System.Collections.Generic;
using Prilatix.Cooling.CommisioningProtocol;

namespace  Prilatix.SOLLELIN.SC
{
    public class SollelinDeviceInfoSC
    {

        /// <summary>
        /// Parent device; its Con is the connection Reload uses and checks for timeouts.
        /// </summary>
        private SollelinDeviceSC sollelin;

        public RdVariableSC SerialNumber        = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_serialNumber);
        public RdVariableSC SerialNumberPrefix  = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_serialNumberPrefix);
        public RdVariableSC ProductionYear      = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionYear);
        public RdVariableSC ProductionMonth     = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionMonth);
        public RdVariableSC ProductionDay       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionDay);
        public RdVariableSC ProductionPlantChar1= SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar1);
        public RdVariableSC ProductionPlantChar2= SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar2);
        public RdVariableSC HardwareMajor       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMajor);
        public RdVariableSC HardwareMinor       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMinor);
        public RdVariableSC HardwarePatch       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleasePatch);
        public RdVariableSC ApplicationMajor    = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMajor);
        public RdVariableSC ApplicationMinor    = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMinor);
        public RdVariableSC ApplicationPatch    = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_applicationReleasePatch);
        public RdVariableSC FirmwareMajor       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMajor);
        public RdVariableSC FirmwareMinor       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMinor);
        public RdVariableSC FirmwarePatch       = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleasePatch);
        public RdVariableSC HardwareDisplayMajor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMajor);
        public RdVariableSC HardwareDisplayMinor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleaseMinor);
        public RdVariableSC HardwareDisplayPatch = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_hardwareDisplayReleasePatch);
        public RdVariableSC SoftwareDisplayMajor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleaseMajor);
        public RdVariableSC SoftwareDisplayMinor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleaseMinor);
        public RdVariableSC SoftwareDisplayPatch = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_softwareDisplayReleasePatch);
        public RdVariableSC FirmwareDisplayMajor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMajor);
        public RdVariableSC FirmwareDisplayMinor = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleaseMinor);
        public RdVariableSC FirmwareDisplayPatch = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_firmwareDisplayReleasePatch);

        /// <summary>
        /// Family, Variant and Revision also decide IsUnspecified.
        /// </summary>
        public RdVariableSC Family = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Family);
        public RdVariableSC Variant = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Variant);
        public RdVariableSC Revision = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_Revision);

        public RdVariableSC DeviceName = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixConfigurationUI_deviceName);
        public RdVariableSC OrderNumber = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_articleNumber);
        public RdVariableSC ControleModuleSerialNumber = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_prilatixVariablesUI_ControleModuleSerialNumber);
        public RdVariableSC SerialNumberDeviceId = SmallCapacityVarSpec.CreateVariable(SmallCapacityVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber);

        /// <summary>
        /// Not initialized here and not part of Variables, so they stay null unless set from
        /// outside, and Reload skips them.
        /// </summary>
        public RdVariableSC ErrValue;
        public RdVariableSC ErrValueMin;
        public RdVariableSC ErrValueMax;
        public RdVariableSC ActualTemperatureValue;
        public RdVariableSC ActualTemperatureValueMin;
        public RdVariableSC ActualTemperatureValueMax;

        /// <summary>
        /// Reload order; holds every variable field that has an initializer.
        /// </summary>
        private List<RdVariableSC> Variables;

        private Version SoftwareVersion = new Version();
        private Version OSVersion = new Version();

        public SollelinDeviceInfoSC()
        {
            // Field initializers run before this body, so the array captures all 32 created
            // variables rather than nulls, and Reload walks them in this order.
            this.Variables = new List<RdVariableSC>(new RdVariableSC[] { 
                SerialNumber,SerialNumberPrefix,ProductionYear,ProductionMonth,ProductionDay,ProductionPlantChar1,ProductionPlantChar2,
                HardwareMajor,HardwareMinor,HardwarePatch,
                ApplicationMajor,ApplicationMinor,ApplicationPatch,
                FirmwareMajor,FirmwareMinor,FirmwarePatch,
                Family,Variant,Revision,
                DeviceName, OrderNumber, SerialNumberDeviceId, ControleModuleSerialNumber,
                HardwareDisplayMajor,HardwareDisplayMinor,HardwareDisplayPatch,
                SoftwareDisplayMajor,SoftwareDisplayMinor,SoftwareDisplayPatch,
                FirmwareDisplayMajor,FirmwareDisplayMinor,FirmwareDisplayPatch
            });
        }

        /// <summary>
        /// The parent supplies the connection used by Reload. Without a parent, Reload throws on
        /// the sollelin access.
        /// </summary>
        public SollelinDeviceInfoSC(SollelinDeviceSC parent) : this()
        {
            this.sollelin = parent;
        }

        /// <summary>
        /// Concatenates year, plant characters, prefix and a nine-digit serial: year 23, plant
        /// chars 65 and 0, prefix 0 and serial 1234 give "23A000001234".
        /// </summary>
        public string IdentCode
        {
            get
            {
                try
                {
                    // The year is written as its own ToString without padding, so 23 stays "23".
                    var result = this.ProductionYear.ActualValue.ToString();

                    // The casts unbox ActualValue, so it must hold a byte here and a uint for the
                    // prefix. Any other type or a null value throws, and the whole code becomes
                    // the placeholder.
                    if ((byte)this.ProductionPlantChar1.ActualValue != (byte)0)
                    {
                        result += Convert.ToChar(this.ProductionPlantChar1.ActualValue).ToString();
                    }

                    if ((byte)this.ProductionPlantChar2.ActualValue != (byte)0)
                    {
                        result += Convert.ToChar(this.ProductionPlantChar2.ActualValue).ToString();
                    }

                    if ((uint)this.SerialNumberPrefix.ActualValue != 0)
                    {
                        result += this.SerialNumberPrefix.ActualValue.ToString();
                    }

                    // The "000000000" format pads to nine digits, so 1234 becomes 000001234;
                    // longer numbers are not shortened.
                    result += this.SerialNumber.ActualValueAsInt.ToString("000000000");
                    return result;
                }
                catch (Exception)
                {
                    // Any failure, such as values not loaded yet, yields this fixed placeholder
                    // instead of a partial code.
                    return "----------";
                }
            }
        }

        public override string ToString()
        {
            // Shows the raw serial number value, not the IdentCode.
            return String.Format("SollelinBaseInfo SN:{0}", this.SerialNumber.ActualValue);
        }

        public bool Reload()
        {
            bool res = true;
            // Without a connection nothing is read, and all values keep their previous state.
            if (sollelin.Con == null) return false;
            foreach (RdVariableSC variable in this.Variables)
            {
                // Null entries are skipped, but the timeout check below still runs for them.
                if (variable != null)
                {
                    variable.Refresh(sollelin.Con);
                }
                // Checked after each variable, so a timed-out connection ends the loop at once.
                // The variables not yet read keep their old values, and the result is false.
                if (sollelin.Con.ConnectionState == ConnectionState.Timeout)
                {
                    res = false;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// System.Version throws if a component is negative; the three parts come straight from the
        /// values of the last Reload.
        /// </summary>
        public Version ApplicationVersion
        {
            get
            {
                return new Version(this.ApplicationMajor.ActualValueAsInt, this.ApplicationMinor.ActualValueAsInt, this.ApplicationPatch.ActualValueAsInt);
            }
        }

        public Version FirmwareVersion
        {
            get
            {
                return new Version(this.FirmwareMajor.ActualValueAsInt, this.FirmwareMinor.ActualValueAsInt, this.FirmwarePatch.ActualValueAsInt);
            }
        }

        public Version HardwareVersion
        {
            get
            {
                return new Version(this.HardwareMajor.ActualValueAsInt, this.HardwareMinor.ActualValueAsInt, this.HardwarePatch.ActualValueAsInt);
            }
        }

        /// <summary>
        /// The display versions read their own three variables, separate from the hardware,
        /// application and firmware triples.
        /// </summary>
        public Version SoftwareDisplayVersion
        {
            get
            {
                return new Version(this.SoftwareDisplayMajor.ActualValueAsInt, this.SoftwareDisplayMinor.ActualValueAsInt, this.SoftwareDisplayPatch.ActualValueAsInt);
            }
        }

        public Version FirmwareDisplayVersion
        {
            get
            {
                return new Version(this.FirmwareDisplayMajor.ActualValueAsInt, this.FirmwareDisplayMinor.ActualValueAsInt, this.FirmwareDisplayPatch.ActualValueAsInt);
            }
        }

        public Version HardwareDisplayVersion
        {
            get
            {
                return new Version(this.HardwareDisplayMajor.ActualValueAsInt, this.HardwareDisplayMinor.ActualValueAsInt, this.HardwareDisplayPatch.ActualValueAsInt);
            }
        }

        public DateTime ProductionDate
        {
            get
            {
                DateTime result = new DateTime();
                try
                {
                    // Years below 100 are treated as two-digit and moved into the 2000s: 23
                    // becomes 2023, while 2023 stays 2023.
                    result = new DateTime(
                        this.ProductionYear.ActualValueAsInt < 100 ? this.ProductionYear.ActualValueAsInt + 2000 : this.ProductionYear.ActualValueAsInt,
                        this.ProductionMonth.ActualValueAsInt,
                        this.ProductionDay.ActualValueAsInt
                    );
                }
                catch (Exception exp)
                {
                    // An impossible date, such as month 0 or day 31 in April, is logged with its
                    // parts and replaced by the default DateTime (DateTime.MinValue) instead of
                    // throwing.
                    NorvoLix.Base.Diagnostics.Logger.GetLogger(this, "ProductionDate").ErrorFormat("Invalid value for DateTime. Year: {0} Month: {1} Day: {2}\n{3}", this.ProductionYear.ActualValueAsInt, this.ProductionMonth.ActualValueAsInt, this.ProductionDay.ActualValueAsInt, exp);
                    result = new DateTime();
                }
                return result;
            }
        }

        /// <summary>
        /// True only when family, variant and revision all read zero; revision is compared through
        /// ActualValueAsLong and the other two through ActualValueAsInt.
        /// </summary>
        internal bool IsUnspecified()
        {
            return
            this.Variant.ActualValueAsInt == 0 &&
            this.Family.ActualValueAsInt == 0 &&
            this.Revision.ActualValueAsLong == 0;
        }
    }
}
