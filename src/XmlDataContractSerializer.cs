/*
 * Creates a new DataContractSerializer on every call: reading uses the caller's clrType, writing
 * uses the message's runtime type, so a null message throws on GetType.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Xml format: DataContractSerializer, which honours [DataContract], [DataMember] and
    /// IExtensibleDataObject.
    /// </summary>
    public class XmlDataContractSerializer : ISerializer
    {
        public object Deserialize(Stream stream, Type clrType)
        {
            return new DataContractSerializer(clrType).ReadObject(stream);
        }

        public void Serialize(Stream stream, object message)
        {
            new DataContractSerializer(message.GetType()).WriteObject(stream, message);
        }
    }
}
