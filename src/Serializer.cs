using System;
using System.IO;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Serializes message bodies in the format an envelope's ContentType names; each format goes
    /// through its own ISerializer.
    /// </summary>
    public static class Serializer
    {
        private const string XmlContentType = "application/xml";
        private const string JsonContentType = "application/json";

        /// <summary>
        /// Invalid has no content type, so an envelope written with it reads back as Invalid.
        /// </summary>
        public static string GetContentType(SerializationFormat serializationFormat)
        {
            switch (serializationFormat)
            {
                case SerializationFormat.Xml:
                    return XmlContentType;
                case SerializationFormat.Json:
                    return JsonContentType;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null or unknown content type reads as Invalid.
        /// </summary>
        public static SerializationFormat GetSerializationFormat(string contentType)
        {
            if (string.Equals(contentType, XmlContentType, StringComparison.OrdinalIgnoreCase))
                return SerializationFormat.Xml;

            if (string.Equals(contentType, JsonContentType, StringComparison.OrdinalIgnoreCase))
                return SerializationFormat.Json;

            return SerializationFormat.Invalid;
        }

        public static void Serialize(Stream stream, object message, SerializationFormat serializationFormat)
        {
            GetSerializer(serializationFormat).Serialize(stream, message);
        }

        public static object Deserialize(Stream stream, Type clrType, SerializationFormat serializationFormat)
        {
            return GetSerializer(serializationFormat).Deserialize(stream, clrType);
        }

        private static ISerializer GetSerializer(SerializationFormat serializationFormat)
        {
            switch (serializationFormat)
            {
                case SerializationFormat.Xml:
                    return new XmlDataContractSerializer();
                case SerializationFormat.Json:
                    return new JsonDataContractSerializer();
                default:
                    // No retry can mend a format that has no serializer.
                    throw new SbApplicationException(string.Format("The serialization format {0} is not supported", serializationFormat))
                    {
                        RetrySupported = false
                    };
            }
        }
    }
}
