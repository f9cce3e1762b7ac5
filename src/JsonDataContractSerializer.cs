/*
 * Creates a new DataContractJsonSerializer on every call: reading uses the caller's clrType,
 * writing uses the runtime type of the message, so a null message throws on GetType.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Json format: DataContractJsonSerializer, which honours [DataContract], [DataMember] and
    /// IExtensibleDataObject.
    /// </summary>
    public class JsonDataContractSerializer : ISerializer
    {
        public object Deserialize(Stream stream, Type clrType)
        {
            return new DataContractJsonSerializer(clrType).ReadObject(stream);
        }

        public void Serialize(Stream stream, object message)
        {
            new DataContractJsonSerializer(message.GetType()).WriteObject(stream, message);
        }
    }
}
