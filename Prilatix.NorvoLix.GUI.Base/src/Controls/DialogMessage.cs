/*
 * Holds one message string for binding; every assignment to Text raises PropertyChanged for Text,
 * including the assignment in each constructor, and the parameterless constructor starts the text
 * as "Initial text".
 */
using System.ComponentModel;

namespace Prilatix.NorvoLix.GUI.Base.Controls
{
    public class DialogMessage : INotifyPropertyChanged
    {
        private string _text;

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                // There is no equality check, so assigning the same text still notifies; inside
                // the constructors no handler can be attached yet, so the call does nothing there.
                OnPropertyChanged(nameof(Text));
            }
        }

        public DialogMessage()
        {
            Text = "Initial text";
        }

        public DialogMessage(string text)
        {
            Text = text;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
