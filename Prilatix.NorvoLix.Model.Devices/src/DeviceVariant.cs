/*
 * Device variants and article-number variants; same-named members carry different numbers, so
 * VariantMapper converts between them by name. MINICHILLER takes 14 and has no article-number
 * counterpart.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum DeviceVariant
    {
        kW2 = 7,
        kW2_5 = 8,
        kW4 = 11,
        kW6 = 13,
        MINICHILLER
    }
    [Serializable]
    public enum ArticleNumberVariant
    {
        kW2 = 6,
        kW2_5 = 7,
        kW4 = 8,
        kW6 = 9
    }
}
