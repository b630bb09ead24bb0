/*
 * Exposes the program's localized strings as static properties that each fetch one key from a
 * single ResourceManager bound to the Prilatix.NorvoLix.Language.Resources resources of this
 * assembly. Apart from the manager, nothing is cached: every property read does a fresh lookup
 * with the current Culture, so setting Culture changes what the next read returns without
 * rebuilding anything. Lookup goes through the usual ResourceManager fallback, from the requested
 * culture to its parent cultures and finally to the neutral resources.
 */
using System.Globalization;
using System.Resources;

namespace Prilatix.NorvoLix.Language
{
    /// <summary>
    /// The program's strings (Resources.resx beside this file, satellite .resx files per language).
    /// Looked up in Culture, or in the current UI culture while Culture is null. Keys read by name
    /// have a property here; keys built at run time go through ResourceManager. A new key is a
    /// data entry in the .resx, plus a property here if the code reads it by name.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Backing field for ResourceManager; it stays null until the first string is requested.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Created on the first read and reused afterwards. The base name must equal the
        /// namespace-qualified name under which the .resx is embedded in the assembly; if no
        /// neutral resources are found under it, GetString throws MissingManifestResourceException
        /// instead of returning a string.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ?? (_resourceManager = new ResourceManager("Prilatix.NorvoLix.Language.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Passed to every GetString call. Example: with Culture set to de-DE, a key is searched in
        /// de-DE, then de, then the neutral file; setting it back to null lets the thread's
        /// CurrentUICulture decide again. Being static, one value applies to every thread at once.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its own name as the key. The key string, not the property name, is
        /// what must match the .resx entry, so a property can be renamed without touching the
        /// resources.
        /// </summary>
        public static string actions_export => ResourceManager.GetString("actions_export", Culture);

        /// <summary>
        /// GetString returns null when a key exists in neither the requested culture nor its
        /// fallbacks, so a missing entry shows up as a null text rather than an exception.
        /// </summary>
        public static string actions_partial_import => ResourceManager.GetString("actions_partial_import", Culture);

        public static string actions_refresh => ResourceManager.GetString("actions_refresh", Culture);

        public static string actions_upload_device => ResourceManager.GetString("actions_upload_device", Culture);

        public static string alarmRelayPage_openFileDialogTitle => ResourceManager.GetString("alarmRelayPage_openFileDialogTitle", Culture);

        public static string alarmRelayPage_saveFileDialogTitle => ResourceManager.GetString("alarmRelayPage_saveFileDialogTitle", Culture);

        /// <summary>
        /// Like the other ..._fileNameWithoutExtension keys, its text comes from the culture's
        /// resources, so a language that overrides the entry gets its own name and the others get
        /// the neutral one.
        /// </summary>
        public static string assemblyInstructions_fileNameWithoutExtension => ResourceManager.GetString("assemblyInstructions_fileNameWithoutExtension", Culture);

        public static string assemblyInstructions_saveFileDialogTitle => ResourceManager.GetString("assemblyInstructions_saveFileDialogTitle", Culture);

        public static string assemblyInstructionsMc_fileNameWithoutExtension => ResourceManager.GetString("assemblyInstructionsMc_fileNameWithoutExtension", Culture);

        public static string confirm_dataPointsExportMessage => ResourceManager.GetString("confirm_dataPointsExportMessage", Culture);

        public static string confirm_dataPointsExportTitle => ResourceManager.GetString("confirm_dataPointsExportTitle", Culture);

        public static string confirm_eventsExportMessage => ResourceManager.GetString("confirm_eventsExportMessage", Culture);

        public static string confirm_eventsExportTitle => ResourceManager.GetString("confirm_eventsExportTitle", Culture);

        public static string confirm_parametersExportMessage => ResourceManager.GetString("confirm_parametersExportMessage", Culture);

        public static string confirm_parametersExportTitle => ResourceManager.GetString("confirm_parametersExportTitle", Culture);

        public static string confirm_relaysExportMessage => ResourceManager.GetString("confirm_relaysExportMessage", Culture);

        public static string confirm_relaysExportTitle => ResourceManager.GetString("confirm_relaysExportTitle", Culture);

        public static string Connecting => ResourceManager.GetString("Connecting", Culture);

        /// <summary>
        /// ConnectLoadingData and ConnectLoadingDataDone are separate keys. Each read is a fresh
        /// lookup, so if Culture changes between the two reads, the texts come from different
        /// cultures.
        /// </summary>
        public static string ConnectLoadingData => ResourceManager.GetString("ConnectLoadingData", Culture);

        public static string ConnectLoadingDataDone => ResourceManager.GetString("ConnectLoadingDataDone", Culture);

        public static string deviceInfoPrint_Printed => ResourceManager.GetString("deviceInfoPrint_Printed", Culture);

        public static string deviceOverview_GetValuesFromDevice => ResourceManager.GetString("deviceOverview_GetValuesFromDevice", Culture);

        public static string deviceOverview_LoadParametersFromDisk => ResourceManager.GetString("deviceOverview_LoadParametersFromDisk", Culture);

        public static string deviceOverview_SaveParametersToDisk => ResourceManager.GetString("deviceOverview_SaveParametersToDisk", Culture);

        public static string deviceOverview_SendParametersToDevice => ResourceManager.GetString("deviceOverview_SendParametersToDevice", Culture);

        public static string DisplayDataNotEmpty => ResourceManager.GetString("DisplayDataNotEmpty", Culture);

        public static string efficiencyPage_saveFileDialogTitle => ResourceManager.GetString("efficiencyPage_saveFileDialogTitle", Culture);

        public static string fileDialog_saveArcFilterText => ResourceManager.GetString("fileDialog_saveArcFilterText", Culture);

        public static string fileDialog_saveNetFilterText => ResourceManager.GetString("fileDialog_saveNetFilterText", Culture);

        public static string fileDialog_saveOnboardingFilterText => ResourceManager.GetString("fileDialog_saveOnboardingFilterText", Culture);

        public static string fileDialog_saveParFilterText => ResourceManager.GetString("fileDialog_saveParFilterText", Culture);

        public static string flowChart_Alarm => ResourceManager.GetString("flowChart_Alarm", Culture);

        public static string flowChart_Ok => ResourceManager.GetString("flowChart_Ok", Culture);

        public static string generic_refresh => ResourceManager.GetString("generic_refresh", Culture);

        public static string help_fileNameWithoutExtension => ResourceManager.GetString("help_fileNameWithoutExtension", Culture);

        public static string language_UpperCase => ResourceManager.GetString("language_UpperCase", Culture);

        public static string LAST_UPDATE => ResourceManager.GetString("LAST_UPDATE", Culture);

        public static string Link_Impressum => ResourceManager.GetString("Link_Impressum", Culture);

        public static string loadFromFile => ResourceManager.GetString("loadFromFile", Culture);

        /// <summary>
        /// The menu_ texts are plain lookups too. Nothing here formats or combines them, so any
        /// placeholder in a value is left for the caller to fill.
        /// </summary>
        public static string menu_about => ResourceManager.GetString("menu_about", Culture);

        public static string menu_contact => ResourceManager.GetString("menu_contact", Culture);

        public static string menu_device => ResourceManager.GetString("menu_device", Culture);

        public static string menu_fwupdate => ResourceManager.GetString("menu_fwupdate", Culture);

        public static string menu_generic_exportLabel => ResourceManager.GetString("menu_generic_exportLabel", Culture);

        public static string menu_generic_refreshLabel => ResourceManager.GetString("menu_generic_refreshLabel", Culture);

        public static string menu_generic_validateLabel => ResourceManager.GetString("menu_generic_validateLabel", Culture);

        public static string menu_impressum => ResourceManager.GetString("menu_impressum", Culture);

        public static string menu_information => ResourceManager.GetString("menu_information", Culture);

        public static string menu_messages => ResourceManager.GetString("menu_messages", Culture);

        public static string menu_messages_reconnectLabel => ResourceManager.GetString("menu_messages_reconnectLabel", Culture);

        public static string menu_overview => ResourceManager.GetString("menu_overview", Culture);

        public static string menu_properties => ResourceManager.GetString("menu_properties", Culture);

        public static string networkPage_openFileDialogTitle => ResourceManager.GetString("networkPage_openFileDialogTitle", Culture);

        public static string NorvoLixPage_DeviceInformation => ResourceManager.GetString("NorvoLixPage_DeviceInformation", Culture);

        public static string NorvoLixPage_Overview => ResourceManager.GetString("NorvoLixPage_Overview", Culture);

        /// <summary>
        /// The overview texts come in no, 1 and multi variants, each a separate key. This class
        /// does not choose among them; each property only returns the text of its own key.
        /// </summary>
        public static string overview_1alarm => ResourceManager.GetString("overview_1alarm", Culture);

        public static string overview_1fwupdate => ResourceManager.GetString("overview_1fwupdate", Culture);

        public static string overview_1maintenance => ResourceManager.GetString("overview_1maintenance", Culture);

        public static string overview_multialarm => ResourceManager.GetString("overview_multialarm", Culture);

        public static string overview_multifwupdate => ResourceManager.GetString("overview_multifwupdate", Culture);

        /// <summary>
        /// This key string must stay identical to the entry name in every .resx file, exactly as
        /// written. If one satellite file lacks it, that language falls back to the neutral text
        /// for this key only.
        /// </summary>
        public static string overview_multimaintanance => ResourceManager.GetString("overview_multimaintanance", Culture);

        public static string overview_noalarms => ResourceManager.GetString("overview_noalarms", Culture);

        public static string overview_nofwupdate => ResourceManager.GetString("overview_nofwupdate", Culture);

        public static string overview_nomaintenance => ResourceManager.GetString("overview_nomaintenance", Culture);

        public static string parameterPage_openFileDialogTitle => ResourceManager.GetString("parameterPage_openFileDialogTitle", Culture);

        public static string parameterPage_saveFileDialogTitle => ResourceManager.GetString("parameterPage_saveFileDialogTitle", Culture);

        public static string privacyNote_fileNameWithoutExtension => ResourceManager.GetString("privacyNote_fileNameWithoutExtension", Culture);

        public static string privacyNotice_free_fileNameWithoutExtension => ResourceManager.GetString("privacyNotice_free_fileNameWithoutExtension", Culture);

        /// <summary>
        /// RequestSent and RequestNotSent are independent entries. A language missing one of them
        /// shows that one in the neutral text while still using its own text for the other.
        /// </summary>
        public static string RequestNotSent => ResourceManager.GetString("RequestNotSent", Culture);

        public static string RequestSent => ResourceManager.GetString("RequestSent", Culture);

        /// <summary>
        /// Returned exactly as stored in the resources, with no check of its form.
        /// </summary>
        public static string saveFileDialog_saveCsvFilterText => ResourceManager.GetString("saveFileDialog_saveCsvFilterText", Culture);

        public static string saveFileDialog_savePdfFilterText => ResourceManager.GetString("saveFileDialog_savePdfFilterText", Culture);

        public static string saveToFile => ResourceManager.GetString("saveToFile", Culture);

        public static string sendToDevice => ResourceManager.GetString("sendToDevice", Culture);

        public static string serviceDataUpdatePage_ConfirmationErrorMessage => ResourceManager.GetString("serviceDataUpdatePage_ConfirmationErrorMessage", Culture);

        public static string serviceDataUpdatePage_ConfirmationErrorTitle => ResourceManager.GetString("serviceDataUpdatePage_ConfirmationErrorTitle", Culture);

        public static string serviceDataUpdatePage_OverwriteCofirmationText => ResourceManager.GetString("serviceDataUpdatePage_OverwriteCofirmationText", Culture);

        public static string serviceDataUpdatePage_OverwriteConfirmationHeader => ResourceManager.GetString("serviceDataUpdatePage_OverwriteConfirmationHeader", Culture);

        public static string startPage_noConnectionSelectedMsg => ResourceManager.GetString("startPage_noConnectionSelectedMsg", Culture);

        public static string temperatureUnitString_Celsius => ResourceManager.GetString("temperatureUnitString_Celsius", Culture);

        public static string tempertureUnitString_Fahrenheit => ResourceManager.GetString("tempertureUnitString_Fahrenheit", Culture);

        public static string termsOfLicense_fileNameWithoutExtension => ResourceManager.GetString("termsOfLicense_fileNameWithoutExtension", Culture);

        public static string termsOfLicense_free_fileNameWithoutExtension => ResourceManager.GetString("termsOfLicense_free_fileNameWithoutExtension", Culture);

        public static string termsOfLicense_saveFileDialogTitle => ResourceManager.GetString("termsOfLicense_saveFileDialogTitle", Culture);

        public static string updaterPage_1maintenanceNote => ResourceManager.GetString("updaterPage_1maintenanceNote", Culture);

        public static string updaterPage_multimaintenanceNote => ResourceManager.GetString("updaterPage_multimaintenanceNote", Culture);

        /// <summary>
        /// A new property added below follows the same form: its key string passed to GetString
        /// together with Culture. Without an entry in the neutral .resx, such a property returns
        /// null in every culture that also lacks it.
        /// </summary>
        public static string updaterPage_nomaintenanceNote => ResourceManager.GetString("updaterPage_nomaintenanceNote", Culture);
    }
}
