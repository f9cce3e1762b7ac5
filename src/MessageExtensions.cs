/*
 * Maps messages to and from their type names. A message object's name comes from its MEF
 * ExportMetadata value. The reverse lookup takes the CLR type of the instance MessageProvider
 * returns, and GetUntypedMessage uses that type to deserialize a WCF envelope's bytes.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public static class MessageExtensions
    {
        public static string GetMessageType(this object message)
        {
            if (message is String) return "string";

            var exportMetadataAttributes = message.GetType().GetCustomAttributes(typeof(ExportMetadataAttribute), true);
            // The first ExportMetadata attribute found, including inherited ones, supplies the
            // name, and its value must be a string.
            var exportMetadataAttribute = (ExportMetadataAttribute)exportMetadataAttributes[0];
            return (string)exportMetadataAttribute.Value;
        }

        public static Type GetClrMessageType(string messageType)
        {
            var message = MessageProvider.GetMessage(messageType);
            if (message == null)
            {
                // RetrySupported is false because an unknown message type would fail again on
                // retry.
                throw new SbApplicationException(string.Format("No message is exported for the message type {0}", messageType))
                {
                    RetrySupported = false
                };
            }
            return message.GetType();
        }

        public static object GetUntypedMessage(this IServicebusMessageWcf messageWcf)
        {
            if (messageWcf == null) return null;

            using (var stream = new MemoryStream(messageWcf.Message))
            {
                // The envelope's ContentType chooses the format, and MessageType chooses the
                // target type.
                var message = Serializer.Deserialize(stream, GetClrMessageType(messageWcf.MessageType),
                    Serializer.GetSerializationFormat(messageWcf.ContentType));

                return message;
            }
        }
    }
}
