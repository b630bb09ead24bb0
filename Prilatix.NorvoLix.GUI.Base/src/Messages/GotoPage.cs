/*
 * Message naming a target page plus a Reset flag, both as public fields.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class GotoPage
    {
        public NorvoLixPage Page;
        public bool Reset;
    }
}
