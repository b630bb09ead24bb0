/*
 * Message whose single boolean field says whether progress should be shown.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class ProgressMessage
    {
        public bool ShowProgress;
    }
}
