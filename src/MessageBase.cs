/*
 * A base class for data-contract messages. Each instance gets a fresh GUID string as MessageId,
 * which the contract requires. Unknown members from a newer contract are kept in ExtensionData,
 * though binary serialization drops them.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [DebuggerStepThrough]
    [DataContract]
    [Serializable]
    public abstract class MessageBase : IMessageBase, IExtensibleDataObject
    {
        protected MessageBase()
        {
            MessageId = MessageId  = Guid.NewGuid().ToString();
        }

        [DataMember(IsRequired = true, EmitDefaultValue = false)]
        public string MessageId { get; set; }

        [NonSerialized]
        private ExtensionDataObject _ExtensionData;
        public ExtensionDataObject ExtensionData  
        {
            get { return _ExtensionData; }
            set { _ExtensionData = value; }

        }
    }
}
