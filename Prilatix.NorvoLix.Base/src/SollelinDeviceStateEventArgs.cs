namespace Prilatix.NorvoLix.Base
{
    using System;

    /// <summary>
    /// New state of a sollelin device
    /// </summary>
    public class SollelinDeviceStateEventArgs : EventArgs
    {
        public SollelinDeviceStateEventArgs(SollelinDeviceStateEnum state)
        {
            this.State = state;
        }

        public SollelinDeviceStateEnum State { get; private set; }
    }
}
