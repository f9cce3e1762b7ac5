/*
 * Common message contract: a string MessageId plus an ExtensionData slot for unknown serialized
 * members.
 */
using System.Runtime.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public interface IMessageBase : IExtensibleDataObject
    {
        [DataMember(IsRequired = true, EmitDefaultValue = false)]
        string MessageId { get; set; }
    }

}
