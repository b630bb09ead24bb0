namespace Prilatix.NorvoLix.Base
{
    using System;

    /// <summary>
    /// Progress of a running firmware/software update
    /// </summary>
    public class UpdateProgressEventArgs : EventArgs
    {
        public SollelinUpdateState State { get; set; }

        /// <summary>Progress of the whole update</summary>
        public int Progress { get; set; }

        /// <summary>Progress of the current step (State)</summary>
        public int SubProgress { get; set; }

        public String Message { get; set; }
    }
}
