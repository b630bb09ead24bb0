/*
 * Compile-time constants for the app name, the device data to synchronize, and visibility switches
 * for menu, page and overview controls.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  using Prilatix.NorvoLix.Communication;

  public static class AppConstants
  {
    public const string AppName = "Blue e+ Updater";
    public const string AppNameLong = "Blue e+ Updater";
    /// <summary>
    /// Cast from a raw number, not built from named DeviceDataType members.
    /// </summary>
    public const DeviceDataType AllDeviceDataToSynchronize = (DeviceDataType)12;
    /// <summary>
    /// Consts are inlined into their callers, so dependent assemblies need rebuilding after
    /// changes.
    /// </summary>
    public const bool MenuButtonAlarmVisible = false;
    public const bool MenuButtonFirmwareVisible = false;
    public const bool MenuButtonSaveVisible = false;
    public const bool StartPageButtonLocalDataVisible = false;
    public const bool OverviewSectionFastAnalysisVisible = false;
    public const bool OverviewValueEerVisible = false;
    public const bool OverviewValueSeerVisible = false;
    public const bool OverviewButtonPrintVisible = false;
    public const bool DeviceInformationButtonPrintVisible = false;
  }
}
