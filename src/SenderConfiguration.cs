/*
 * Holds one named sender's settings as XML-serializable string properties, with the serialization
 * format stored as text.
 */
using System.Xml.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class SenderConfiguration
    {
        public string Name { get; set; }
        public string ServicebusConnectionParmsName { get; set; }
        public string SendToMessagingEntity { get; set; }
        public string SerializationFormatName { get; set; }
        public string ReplyTo { get; set; }

        /// <summary>
        /// The format is parsed on every read with case-sensitive Enum.Parse. A null name throws
        /// ArgumentNullException, and a name matching no SerializationFormat member throws
        /// ArgumentException.
        /// </summary>
        [XmlIgnore]
        public SerializationFormat SerializationFormat
        {
            get
            {
                return (SerializationFormat)System.Enum.Parse(typeof(SerializationFormat), SerializationFormatName);
            }
        }
    }
}
