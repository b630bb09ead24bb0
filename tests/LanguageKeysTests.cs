using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.DataItems.Helper;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Model.Devices;
using Xunit;
using Language = Prilatix.NorvoLix.Language.Resources;

namespace Prilatix.Tests
{
    /// <summary>Every string key the GUI reads has a text in its resources (loaded here under Mono).</summary>
    public class LanguageKeysTests
    {
        private static string Text(string key)
        {
            string text = Language.ResourceManager.GetString(key, CultureInfo.CurrentCulture);
            Assert.False(string.IsNullOrEmpty(text), "no text for " + key);
            return text;
        }

        private static object[] Family<T>(string prefix, Func<T, string> shown) =>
            new object[] { typeof(T), prefix, shown == null ? null : (Func<object, string>)(m => shown((T)m)) };

        // A key family built at run time, and what the code shows for a member through its own key
        // building (null where only WPF code builds the key: MainWindowViewModel.PageHeadline).
        public static IEnumerable<object[]> Families => new[]
        {
            Family<AlarmCode>("AlarmCode_", c => new AlarmItem(new Alarm { Code = c }).Headline),
            Family<AlarmCode>("AlarmCode_Description_", c => new AlarmItem(new Alarm { Code = c }).Description),
            Family<AlarmCode>("AlarmCode_", c => new MsgConfig(c, true).Name),
            Family<EventCode>("EventCode_", c => new EventItem(new Event { Code = c }).Headline),
            Family<DisplayLanguage>("DisplayLanguage_", k => new ToggleItem<DisplayLanguage> { Key = k }.Name),
            Family<FiltermatAlarmTolerance>("FiltermatAlarmTolerance_", k => new ToggleItem<FiltermatAlarmTolerance> { Key = k }.Name),
            Family<RegulationMode>("RegulationMode_", k => new ToggleItem<RegulationMode> { Key = k }.Name),
            Family<NorvoLixPage>("NorvoLixPage_", null),
        };

        [Theory]
        [MemberData(nameof(Families))]
        public void EveryMemberOfAKeyEnumHasAText(Type type, string prefix, Func<object, string> shown)
        {
            foreach (string name in Enum.GetNames(type))
            {
                // Members that share a value each need a text: which name ToString gives is not fixed.
                Text(prefix + name);
                object member = Enum.Parse(type, name);
                if (shown != null)
                    Assert.Equal(Text(prefix + member), shown(member));
            }
            if (type == typeof(NorvoLixPage))
                Assert.Contains("{0}", Text("NorvoLixPage_About")); // PageHeadline puts the product name there
        }

        [Fact]
        public void EveryCountryCodeOfTheContactsHasAText()
        {
            // ContactPrilatixViewModel and ServiceRequestViewModel show each contact's CountryCode looked up as a key.
            string rml = Path.Combine(Path.GetDirectoryName(typeof(LanguageKeysTests).Assembly.Location), "Contacts.rml");
            foreach (XElement code in XDocument.Load(rml).Descendants("Contact").Elements("CountryCode"))
                Text(code.Value);
        }

        [Theory]
        [InlineData(typeof(Language))]
        [InlineData(typeof(Prilatix.SOLLELIN.Properties.Resources))]
        public void EveryKeyReadByNameHasAText(Type resources)
        {
            foreach (PropertyInfo key in resources.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
                Assert.False(string.IsNullOrEmpty((string)key.GetValue(null)), "no text for " + key.Name);
        }
    }
}
