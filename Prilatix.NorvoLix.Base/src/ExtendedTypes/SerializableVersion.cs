namespace Prilatix.Base.ExtendedTypes
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// XML form of System.Version (which XmlSerializer cannot write): the version text, e.g. 1.2.3.4.
    /// Members of type Version name it with [XmlElement(Type = typeof(SerializableVersion))].
    /// </summary>
    [Serializable]
    public class SerializableVersion
    {
        public SerializableVersion()
        {
        }

        public SerializableVersion(Version version)
        {
            this.Value = version == null ? null : version.ToString();
        }

        [XmlText]
        public string Value { get; set; }

        public static implicit operator Version(SerializableVersion version)
        {
            return version == null || string.IsNullOrEmpty(version.Value) ? null : new Version(version.Value);
        }

        public static implicit operator SerializableVersion(Version version)
        {
            return version == null ? null : new SerializableVersion(version);
        }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
