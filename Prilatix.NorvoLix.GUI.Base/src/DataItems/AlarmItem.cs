/*
 * Wraps a device Alarm for display and exposes its fields read-only. Headline and Description text
 * is looked up in resources under keys built from the code's enum type name and value. IsInfoOpen
 * and IsSelected raise change notifications for bound views, and OpenInfoCommand toggles
 * IsInfoOpen. SetMinichillerAlarm shifts the code by a fixed offset, which also changes the keys
 * that Headline and Description use after the call.
 */
using System.Globalization;
using System.Windows.Input;
using Prilatix.NorvoLix.GUI.Base.Messages;
using Prilatix.NorvoLix.Language;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class AlarmItem : PropertyChangedSupport
    {
        private bool _isMinichillerAlarm;
        private readonly Alarm _alarm;
        private bool _isInfoOpen;
        private bool _isSelected;

        public AlarmItem(Alarm e)
        {
            _alarm = e;
        }

        /// <summary>
        /// Headline for the alarm item.
        /// </summary>
        public string Headline
        {
            get
            {
                // For a code named Foo the key is AlarmCode_Foo. When that key has no text, the
                // raw enum name is shown instead.
                var headline = Resources.ResourceManager.GetString(_alarm.Code.GetType().Name + "_" + _alarm.Code, CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(headline))
                {
                    return headline;
                }

                return _alarm.Code.ToString();
            }
        }

        public string Description
        {
            get
            {
                // The key puts _Description_ between the type name and the code, so it never
                // collides with the headline key.
                var description = Resources.ResourceManager.GetString(_alarm.Code.GetType().Name + "_Description_" + _alarm.Code, CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(description))
                {
                    return description;
                }

                // This falls back to one shared default description; ResourceManager.GetString
                // returns null if that key is also absent.
                return Resources.ResourceManager.GetString("AlarmCode_Description_Default", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Set from outside and not derived from the wrapped alarm, so it stays empty until a
        /// caller assigns it.
        /// </summary>
        public string AlarmSource { get; set; }

        public EventType Type => _alarm.Type;

        public bool Service => _alarm.Service;

        public bool Reset => _alarm.ManualReset;

        public int Index => _alarm.Index;

        public AlarmCode AlarmCode => _alarm.Code;

        public bool IsInfoOpen
        {
            get => _isInfoOpen;
            set
            {
                _isInfoOpen = value;
                OnPropertyChanged(nameof(IsInfoOpen));
            }
        }

        /// <summary>
        /// Each read of this property builds a new command instance rather than reusing one.
        /// </summary>
        public ICommand OpenInfoCommand =>
            new RelayCommand(o =>
            {
                IsInfoOpen = !IsInfoOpen;
            }, null);

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Changes the alarm code to the corresponding minichiller enum value.
        /// </summary>
        public void SetMinichillerAlarm()
        {
            // The flag makes the shift run at most once per item. The shift changes the wrapped
            // Alarm itself, so the item must wrap a copy of the device's alarm.
            if (!_isMinichillerAlarm)
            {
                _isMinichillerAlarm = true;
                if (CanIncrementAlarmCode())
                {
                    _alarm.Code += MinichillerItem.MinichillerAlarmCodeOffset;
                }
            }
        }

        /// <summary>
        /// Suppose the offset is 10 and a code has value 5: the shift happens only if 15 is at most
        /// the value of mc_medium_pressure_low. Otherwise the code is left as it is, but the flag
        /// is already set, so the shift is never tried again.
        /// </summary>
        private bool CanIncrementAlarmCode()
        {
            return ((int)_alarm.Code + MinichillerItem.MinichillerAlarmCodeOffset) <= (int)AlarmCode.mc_medium_pressure_low;
        }
    }
}
