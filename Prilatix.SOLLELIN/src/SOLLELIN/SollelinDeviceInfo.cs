using System;
using System.Collections.Generic;
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.NorvoLix.Base.Diagnostics;

namespace Prilatix.SOLLELIN
{
    /// <summary>
    /// Holds the identity, production and version variables of one Blue e+ or Minichiller unit and
    /// builds derived values such as the ident code, version numbers and production date from
    /// their last read values.
    /// </summary>
    public class SollelinDeviceInfo
    {
        private SollelinDevice sollelin;

        public RdVariableNG SerialNumber         = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_serialNumber);
        public RdVariableNG SerialNumberPrefix   = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_serialNumberPrefix);
        public RdVariableNG ProductionYear       = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionYear);
        public RdVariableNG ProductionMonth      = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionMonth);
        public RdVariableNG ProductionDay        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionDay);
        public RdVariableNG ProductionPlantChar1 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar1);
        public RdVariableNG ProductionPlantChar2 = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_productionPlantChar2);
        public RdVariableNG HardwareMajor        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMajor);
        public RdVariableNG HardwareMinor        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleaseMinor);
        public RdVariableNG HardwarePatch        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_hardwareReleasePatch);
        public RdVariableNG ApplicationMajor     = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMajor);
        public RdVariableNG ApplicationMinor     = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleaseMinor);
        public RdVariableNG ApplicationPatch     = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_applicationReleasePatch);
        public RdVariableNG FirmwareMajor        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMajor);
        public RdVariableNG FirmwareMinor        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleaseMinor);
        public RdVariableNG FirmwarePatch        = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_firmwareReleasePatch);

        public RdVariableNG Family   = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Family);
        public RdVariableNG Variant  = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Variant);
        public RdVariableNG Revision = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_Revision);

        public RdVariableNG DeviceName = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixConfigurationUI_deviceName);
        public RdVariableNG OrderNumber = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_articleNumber);
        public RdVariableNG ControleModuleSerialNumber = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_prilatixVariablesUI_ControleModuleSerialNumber);
        public RdVariableNG SerialNumberDeviceId = CarelVarSpec.CreateVariable(BlueEVariablesAll.Prilatix_dut_write_eepromDevice_SerialNumber);

        private List<RdVariableNG> Variables;

        /// <summary>
        /// The parent supplies the connection that Reload uses.
        /// </summary>
        public SollelinDeviceInfo(SollelinDevice parent)
        {
            this.sollelin = parent;
            // Reload reads the variables in this order and stops at the first timeout, so the
            // serial and production fields come first.
            this.Variables = new List<RdVariableNG>(new RdVariableNG[] {
                SerialNumber,SerialNumberPrefix,ProductionYear,ProductionMonth,ProductionDay,ProductionPlantChar1,ProductionPlantChar2,
                HardwareMajor,HardwareMinor,HardwarePatch,
                ApplicationMajor,ApplicationMinor,ApplicationPatch,
                FirmwareMajor,FirmwareMinor,FirmwarePatch,
                Family,Variant,Revision,
                DeviceName, OrderNumber, SerialNumberDeviceId, ControleModuleSerialNumber
            });
        }

        /// <summary>
        /// Joins the production year, the plant characters that are set, a nonzero serial prefix
        /// and the serial padded to nine digits: year 21, plant 'A' and 'B', prefix 3 and serial
        /// 1234 give "21AB3000001234". Before the values are read it gives "----------".
        /// </summary>
        public string IdentCode
        {
            get
            {
                try
                {
                    var result = this.ProductionYear.ActualValue.ToString();

                    if (this.ProductionPlantChar1.ActualValueAsInt != 0)
                    {
                        result += Convert.ToChar(this.ProductionPlantChar1.ActualValueAsInt).ToString();
                    }

                    if (this.ProductionPlantChar2.ActualValueAsInt != 0)
                    {
                        result += Convert.ToChar(this.ProductionPlantChar2.ActualValueAsInt).ToString();
                    }

                    if (this.SerialNumberPrefix.ActualValueAsUnsignedInt != 0)
                    {
                        result += this.SerialNumberPrefix.ActualValue.ToString();
                    }

                    result += this.SerialNumber.ActualValueAsInt.ToString("000000000");
                    return result;
                }
                catch (Exception)
                {
                    return "----------";
                }
            }
        }

        /// <summary>
        /// Rereads every variable. Returns false when there is no connection or when it times out;
        /// it stops there, so the remaining variables keep their previous values.
        /// </summary>
        public bool Reload()
        {
            if (sollelin.Con == null) return false;
            foreach (RdVariableNG variable in this.Variables)
            {
                variable.Refresh(sollelin.Con);
                if (sollelin.Con.ConnectionState == ConnectionState.Timeout)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each version is built from the last read major, minor and patch values; nothing is read
        /// from the unit here.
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
        /// DateTime.MinValue when the production fields form no valid date.
        /// </summary>
        public DateTime ProductionDate
        {
            get
            {
                try
                {
                    return new DateTime(
                        this.ProductionYear.ActualValueAsInt,
                        this.ProductionMonth.ActualValueAsInt,
                        this.ProductionDay.ActualValueAsInt
                    );
                }
                catch (Exception exp)
                {
                    Logger.GetLogger(this, "ProductionDate").ErrorFormat("Invalid value for DateTime. Year: {0} Month: {1} Day: {2}\n{3}", this.ProductionYear.ActualValueAsInt, this.ProductionMonth.ActualValueAsInt, this.ProductionDay.ActualValueAsInt, exp);
                    return new DateTime();
                }
            }
        }

        /// <summary>
        /// True only when family, variant and revision are all zero, which marks a unit whose
        /// device data has not been written.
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
