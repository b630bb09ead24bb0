/*
 * Holds one alarm code together with its active flag and deactivation flags, and gives a display
 * name taken from the language resources.
 */
using Prilatix.NorvoLix.Model.Devices;
namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public class MsgConfig
    {
        public string Name
        {
            get
            {
                // The resource key is the enum type name, an underscore and the member name, for
                // example "AlarmCode_" followed by the member. A missing or empty entry falls back
                // to the bare member name.
                string text = global::Prilatix.NorvoLix.Language.Resources.ResourceManager.GetString(Code.GetType().Name + "_" + Code.ToString(), System.Globalization.CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
                return Code.ToString();
            }
        }

        public AlarmCode Code { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// DeactivateCustomer and DeactivateService can only be set through the constructor, while
        /// Deactivate stays freely settable.
        /// </summary>
        public bool DeactivateCustomer { get; private set; }

        public bool DeactivateService { get; private set; }

        public bool Deactivate { get; set; }

        public MsgConfig(AlarmCode code, bool isActive, bool deactivateCustomer = false, bool deactivateService = false)
        {
            Code = code;
            IsActive = isActive;
            DeactivateCustomer = deactivateCustomer;
            DeactivateService = deactivateService;
        }
    }
}
