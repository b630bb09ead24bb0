/*
 * Decides whether a firmware file suits a given device and which of its parts need updating, from
 * rules filled into the public fields. CheckCompatibility applies the family/variant/revision
 * match list, then optional serial and minimum-version filters. It stores the result in
 * IsCompatible, then calls CheckFirware, which compares the file's versions with the device's and
 * sets the three state fields and IsNecessary.
 */
namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class RdFirmwareCompatibility
    {
        #region properties 

        public void AddMatch(string matchStr)
        {
            this.CompatibilityMatches.Add(matchStr);
        }


        /// <summary>
        /// Each entry holds three semicolon-separated segments, families, variants and revisions,
        /// and each segment is a comma-separated list of numbers.
        /// </summary>
        public List<String> CompatibilityMatches = new List<String>();

        public Version FirmwareVersion = null;
        public Version SoftwareVersion = null;
        public Version SoftwareDisplayVersion = null;
        public Version MinFirmwareVersion = null;
        public Version MinSoftwareVersion = null;
        public Version MinSoftwareDisplayVersion = null;
        public string DisplaySerialMatch = null;
        public string SerialMatch = null;

        public bool IsCompatible = false;
        /// <summary>
        /// These states start at necessary, the enum's zero value, and CheckFirware only changes a
        /// state when the matching file version is set.
        /// </summary>
        public RdUpdateNeedEnum SoftwareState;
        public RdUpdateNeedEnum FirmwareState;
        public RdUpdateNeedEnum SoftwareDisplayState;
        public bool IsNecessary;

        public override String ToString()
        {
            return string.Format("Campatible=[{0}] Necessary=[{1}] Software=[{2}] Firmware=[{3}]",
                this.IsCompatible, this.IsNecessary, this.SoftwareState, this.FirmwareState);
        }
        #endregion

        #region helpers

        /// <summary>
        /// Check need to update software/firmware
        /// </summary>
        public bool CheckFirware(Version software, Version firmware, Version softwareDisplay)
        {
            // Version.CompareTo yields 1 when the file's version is newer. For example, file
            // firmware 2.1 against device 2.0 gives necessary, 1.9 gives outdated, and 2.1 gives
            // equal.
            if (this.FirmwareVersion != null)
            {
                switch (this.FirmwareVersion.CompareTo(firmware))
                {
                    case 1: { this.FirmwareState = RdUpdateNeedEnum.necessary; break; }
                    case -1: { this.FirmwareState = RdUpdateNeedEnum.outdated; break; }
                    case 0: { this.FirmwareState = RdUpdateNeedEnum.equal; break; }

                    default:
                        break;
                }
            }

            if (this.SoftwareVersion != null)
            {
                switch (this.SoftwareVersion.CompareTo(software))
                {
                    case 1: { this.SoftwareState = RdUpdateNeedEnum.necessary; break; }
                    case -1: { this.SoftwareState = RdUpdateNeedEnum.outdated; break; }
                    case 0: { this.SoftwareState = RdUpdateNeedEnum.equal; break; }

                    default:
                        break;
                }
            }

            if (this.SoftwareDisplayVersion != null)
            {
                switch (this.SoftwareDisplayVersion.CompareTo(softwareDisplay))
                {
                    case 1: { this.SoftwareDisplayState = RdUpdateNeedEnum.necessary; break; }
                    case -1: { this.SoftwareDisplayState = RdUpdateNeedEnum.outdated; break; }
                    case 0: { this.SoftwareDisplayState = RdUpdateNeedEnum.equal; break; }

                    default:
                        break;
                }
            }

            // The display state is computed but does not affect this result. A state left at its
            // default necessary because no file version was given also makes this return true.
            return this.SoftwareState == RdUpdateNeedEnum.necessary ||
                 this.FirmwareState == RdUpdateNeedEnum.necessary;
        }

        /// <summary>
        /// Check device is compatible
        /// </summary>
        public bool CheckCompatibility(bool isUnspecified, Int32 family, Int32 variant, Int64 revision, 
            Int32 controlerModuleSerialNumber, Version firmwareVersion, string identCode, 
            Version applicationVersion, Version softwareDisplayVersion)
        {
            bool match = true;
            // An unspecified device skips every filter and CheckFirware, so it is reported
            // compatible and in need of an update, and the state fields are left unchanged.
            if (isUnspecified)
            {
                this.IsNecessary = true;
                return this.IsCompatible = true;
            }

            // An empty match list leaves match true. Otherwise the first entry whose three lists
            // all contain the device values wins. If none does, the last entry's false stands.
            foreach (var c in this.CompatibilityMatches)
            {
                // Parse throws on a non-numeric item, and an entry with fewer than three segments
                // throws when indexed, so a malformed entry aborts the whole check.
                var typeList = from x in c.Split(new char[] { ';' })[0].Split(new char[] { ',' }) select Int32.Parse(x);
                var variantList = from x in c.Split(new char[] { ';' })[1].Split(new char[] { ',' }) select Int32.Parse(x);
                var revisionList = from x in c.Split(new char[] { ';' })[2].Split(new char[] { ',' }) select Int64.Parse(x);

                var isFamily = typeList.Contains(family);
                var isVariant = variantList.Contains(variant);
                var isRevision = revisionList.Contains(revision);

                if (isVariant && isRevision && isFamily)
                {
                    match = true;
                    break;
                }
                else
                {
                    match = false;
                }
            }

            // display serial in cec number range
            if (DisplaySerialMatch != null)
            {
                // The display serial rule is parsed as a number and compared with the controller
                // module serial number. A rule of "1234" only admits a module reporting 1234.
                var sn = long.Parse(this.DisplaySerialMatch);
                if ( sn != controlerModuleSerialNumber)
                {
                    match = false;
                }
            }

            // min firmware exist version
            if (this.MinFirmwareVersion != null)
            {
                // A device version equal to the minimum fails this test: with a minimum of 1.2,
                // device 1.2 is rejected and 1.3 passes.
                if (this.MinFirmwareVersion.CompareTo(firmwareVersion) >= 0)
                {
                    match = false;
                }
            }

            // min software exist version
            if (this.MinSoftwareVersion != null)
            {
                if (this.MinSoftwareVersion.CompareTo(applicationVersion) >= 0)
                {
                    match = false;
                }
            }

            // min software display exist version
            if (this.MinSoftwareDisplayVersion != null)
            {
                if (this.MinSoftwareDisplayVersion.CompareTo(softwareDisplayVersion) >= 0)
                {
                    match = false;
                }
            }

            // spcified serial number
            if (this.SerialMatch != null)
            {
                // The ident code must match this text exactly, using an ordinal, case-sensitive
                // comparison.
                if (this.SerialMatch != identCode)
                {
                    match = false;
                }
            }

            // update is compatible with range 
            this.IsCompatible = match;

            // update is necessary 
            this.IsNecessary = this.CheckFirware(applicationVersion, firmwareVersion, softwareDisplayVersion);

            return this.IsCompatible;
        }

        #endregion
    }
}
