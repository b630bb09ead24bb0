using System.Linq;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    /// <summary>
    /// One row of the alarm relay table: an alarm, its relay index (MsgNoInt) and the device event
    /// numbers behind it (MsgNoDevice), with one switch per relay. The device keeps a 128-flag mask
    /// per relay, indexed by device event number.
    /// </summary>
    public class AlarmRelayConfig : PropertyChangedSupport
    {
        private AlarmCode _code;
        private int _msgNoInt;
        private int[] _msgNoDevice = new int[0];
        private bool _enableRelay1;
        private bool _enableRelay2;

        public AlarmRelayConfig()
        {
        }

        public AlarmRelayConfig(AlarmCode code, int msgNoInt, params int[] msgNoDevice)
        {
            _code = code;
            _msgNoInt = msgNoInt;
            _msgNoDevice = msgNoDevice;
        }

        public AlarmCode Code
        {
            get => _code;
            set { _code = value; OnPropertyChanged(); }
        }

        public int MsgNoInt
        {
            get => _msgNoInt;
            set { _msgNoInt = value; OnPropertyChanged(); }
        }

        public int[] MsgNoDevice
        {
            get => _msgNoDevice;
            set { _msgNoDevice = value; OnPropertyChanged(); }
        }

        public bool EnableRelay1
        {
            get => _enableRelay1;
            set { _enableRelay1 = value; OnPropertyChanged(); }
        }

        public bool EnableRelay2
        {
            get => _enableRelay2;
            set { _enableRelay2 = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// True when the device mask has a flag set at any event number of the entry whose relay
        /// index is msgNoInt. An entry without event numbers, or no such entry, gives false.
        /// </summary>
        public static bool checkEventGroup(AlarmRelayConfig[] configs, int msgNoInt, bool[] deviceMask)
        {
            var config = configs.FirstOrDefault(c => c.MsgNoInt == msgNoInt);
            return config != null && config.MsgNoDevice.Any(n => n < deviceMask.Length && deviceMask[n]);
        }

        /// <summary>
        /// Builds the 128-flag device mask: the flag of each entry (flags by relay index) is set at
        /// every device event number of that entry.
        /// </summary>
        public static bool[] createEventGroup(AlarmRelayConfig[] configs, bool[] flags)
        {
            var deviceMask = new bool[128];
            foreach (var config in configs)
            {
                foreach (var eventNo in config.MsgNoDevice)
                {
                    deviceMask[eventNo] = flags[config.MsgNoInt];
                }
            }
            return deviceMask;
        }
    }
}
