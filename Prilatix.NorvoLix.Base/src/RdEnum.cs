namespace Prilatix.NorvoLix.Base
{
    using System;

    /// <summary>
    /// Status enum of a sollelin device (Chiller or SCU)
    /// </summary>
    public enum SollelinDeviceStateEnum
    { 
        /// <summary>
        /// There is no CAN connection at the moment to UpDevice
        /// </summary>
        Offline,
        /// <summary>
        /// we in initilaze
        /// </summary>
        Initilaze,
        /// <summary>
        /// Device is ready an find on the can bus
        /// </summary>
        Online,
        /// <summary>
        /// device is in update progress
        /// </summary>
        Update,
        /// <summary>
        /// Device is ready an find on the can bus but nt possible to read device specific information
        /// </summary>
        Error,
        /// <summary>
        /// is reset the device after update
        /// </summary>
        WaitForReboot,
    }

    /// <summary>Update State of Dll and Sollelin</summary>
    public enum SollelinUpdateState
    {
        /// <summary>
        /// No Update is ongoing
        /// </summary>
        idle = 0,
        /// <summary>
        /// Updather don't know (unused)
        /// </summary>
        ok,
        /// <summary>
        /// The updater are check firmware file
        /// </summary>
        check_file,
        /// <summary>
        /// the updater is upload software (unused)
        /// </summary>
        upload_sw,
        /// <summary>
        /// the updater is flash software (unused)
        /// </summary>
        flash_sw,
        /// <summary>
        /// updater rwait to reboot (unused)
        /// </summary>
        reboot_sw,
        /// <summary>
        /// updater (sollelin) ro chek firmware file is (unused)
        /// </summary>
        upload_fw,
        reboot_fw = 8,
        flash_fw = 7,
        check_device = 11,
        /// <summary>
        /// Update is success and finished
        /// </summary>
        finished = 9,
        /// <summary>
        /// Update is aborted
        /// </summary>
        aborted = 10,
        /// <summary>
        /// the updater is reformat
        /// </summary>
        date = 12,
        /// <summary>
        /// the updater is need the patch file 
        /// </summary>
        execute_patch,

        /// <summary>
        /// Sollelin software update is started
        /// </summary>
        upload_sw_controller,
        /// <summary>
        /// Sollelin display software update is started
        /// </summary>
        upload_sw_display,
        /// <summary>
        /// Sollelin display software reboot is started
        /// </summary>
        reboot_sw_display,
        /// <summary>
        /// Sollelin software reboot is started
        /// </summary>
        reboot_sw_controller,
        /// <summary>
        /// Sollelin display software flash is started
        /// </summary>
        flash_sw_display,
        /// <summary>
        /// Sollelin software flash is started
        /// </summary>
        flash_sw_controller,
        /// <summary>
        /// An uploaded certificate was refused
        /// </summary>
        CERTIFICATE_INVALID,
        /// <summary>
        /// An update is complete and an external part's update follows
        /// </summary>
        UPDATE_COMPLETE_WITH_EXTERN,
    }

    /// <summary>Definition of RdFile Files</summary>
    public struct UpdateFileNamePattern
    {
        /// <summary>NorvoLix Updater File</summary>
        public const String NorvoLix = "NorvoLix_V*.zip";
        /// <summary>Sollelin Firmeware update file</summary>
        public const String SollelinFirmware = "*sollelin_upg*.tar";
        /// <summary>Chiller Firmeware update file</summary>
        public const String ChillerFirmware = "*chiller_upg*.tar";
        /// <summary>Small Cpacity Firmware update file</summary>
        public const String SmallCapacityFirmware = "*scu_upg*.tar";
        /// <summary>Release Notes File</summary>
        public const String ReleaseNotes = "ReleaseNotes.txt";
    }
}
