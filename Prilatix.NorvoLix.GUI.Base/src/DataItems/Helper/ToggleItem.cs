/*
 * Selectable entry wrapping a key, with a display name that is either set explicitly or looked up
 * in the resources. Enum keys use "TypeName_Value" as the resource name and other keys use their
 * plain string. Equality compares keys only.
 */
using Prilatix.NorvoLix.Language;
using System;
using System.Globalization;

namespace Prilatix.NorvoLix.GUI.Base.DataItems.Helper
{
    public class ToggleItem<T>
    {
        private string _name;

        public T Key { get; set; }

        public bool IsSelected { get; set; }

        public string Name
        {
            get
            {
                if (_name == null)
                {
                    // ResourceManager.GetString returns null when no resource has that name, so
                    // Name and ToString can be null.
                    return Resources.ResourceManager.GetString(Key is Enum ? $"{Key.GetType().Name}_{Key.ToString()}" : Key.ToString(), CultureInfo.CurrentCulture);
                }
                else
                {
                    return _name;
                }
            }

            set { _name = value; }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(Object obj)
        {
            if (obj is ToggleItem<T>)
            {
                return Key.Equals(((ToggleItem<T>)obj).Key);
            }

            return false;
        }
    }
}
