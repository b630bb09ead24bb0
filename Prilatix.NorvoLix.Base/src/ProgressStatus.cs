namespace Prilatix.NorvoLix.Base
{
    using System;

    /// <summary>
    /// Progress (0..100) and message of a running job, advanced by the job and read by the GUI.
    /// </summary>
    public class ProgressStatus
    {
        public int Value { get; set; }

        public String Msg { get; set; }
    }
}
