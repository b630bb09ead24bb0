/*
 * A value as display text, paired with an alarm flag.
 */
namespace Prilatix.NorvoLix.GUI.Base.DataItems
{
    public class ValueItem
    {
        public string Value { get; set; }

        public bool Alarm { get; set; }
    }
}
