/*
 * Names the GUI pages as an enum. None is 0 and the default, and every later member gets the next
 * value in declared order.
 */
namespace Prilatix.NorvoLix.GUI.Base
{
  public enum NorvoLixPage
  {
    /// <summary>
    /// Inserting a member shifts the numeric values of all later members, which affects any stored
    /// or numerically compared values.
    /// </summary>
    None,
    Start,
    Main,
    FlowChart,
    FlowChartMinichiller,
    FlowChartSmallCapacityBlueEPlus,
    Charts,
    Settings,
    Updater,
    UpdateRunning,
    Report,
    Progress,
    Events,
    Error,
    EfficiencyCockpit,
    DisplayConfig,
    LongtermMeasurement,
    Overview,
    License,
    Parameter,
    ParameterMinichiller,
    ParameterSmallCapacityBlueEPlus,
    AlarmRelay,
    PreSettings,
    LanguageSettings,
    ContactPrilatix,
    Selftest,
    FactoryReset,
    ServiceRequest,
    SparePartRequest,
    DeviceInformation,
    AssemblyInstructions,
    About,
    NorvoLixUpdate,
    TermsOfLicense,
    PrivacyNotice,
    Help,
    ServiceDataUpdate,
    NetworkConfigSmallCapacity,
    IPv4_Box,
    Onboarding,
    DisplayConfigSC
  }
}
