/*
 * Converts between DeviceVariant and ArticleNumberVariant by member name, not by number: kW4 is 11
 * as a device variant but 8 as an article-number variant. The string overloads parse a name or a
 * number into the source enum first, then map by name.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    public static class VariantMapper
    {
        public static DeviceVariant DeviceVariantFrom(ArticleNumberVariant articleNumberVariant)
        {
            // A defined value gives its name; an undefined one such as (ArticleNumberVariant)5
            // gives "5", which parses to (DeviceVariant)5 with the number unchanged.
            string stringFromVariants = articleNumberVariant.ToString("G");
            return (DeviceVariant)Enum.Parse(typeof(DeviceVariant), stringFromVariants);
        }

        /// <summary>
        /// Enum.Parse accepts names or numbers, so "8" reads as ArticleNumberVariant kW4 and
        /// returns DeviceVariant kW4, which is 11.
        /// </summary>
        public static DeviceVariant DeviceVariantFrom(string articleNumberVariant)
        {
            return VariantMapper.DeviceVariantFrom((ArticleNumberVariant)Enum.Parse(typeof(ArticleNumberVariant), articleNumberVariant));
        }

        public static ArticleNumberVariant ArticleNumberVariantFrom(DeviceVariant deviceVariant)
        {
            string stringFromVariants = deviceVariant.ToString("G");
            // MINICHILLER has no ArticleNumberVariant member of that name, so Enum.Parse throws
            // ArgumentException for it.
            return (ArticleNumberVariant)Enum.Parse(typeof(ArticleNumberVariant), stringFromVariants);
        }

        public static ArticleNumberVariant ArticleNumberVariantFrom(string deviceVariant)
        {
            return VariantMapper.ArticleNumberVariantFrom((DeviceVariant)Enum.Parse(typeof(DeviceVariant), deviceVariant));
        }
    }
}
