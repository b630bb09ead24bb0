namespace Prilatix.NorvoLix.GUI.Base.Util
{
    /// <summary>
    /// Provides a method to replace the "{0}" parameter in a string with a value.
    /// </summary>
    public static class SubstituteStringParamExtension
    {
        public static string SubstituteParam(this string originalStr, string value)
        {
            if (originalStr == null)
            {
                return null;
            }
            if (value == null)
            {
                return originalStr;
            }

            // Every "{0}" is replaced, not only the first; other placeholders such as "{1}" stay
            // unchanged.
            return originalStr.Replace("{0}", value.ToString());
        }
    }
}
