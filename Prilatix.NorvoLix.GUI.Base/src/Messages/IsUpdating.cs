/*
 * Message that carries one State value in a public mutable field.
 */
namespace Prilatix.NorvoLix.GUI.Base.Messages
{
    public class IsUpdating
    {
        public State State;
    }
}
