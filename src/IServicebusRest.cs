/*
 * Declares a WCF contract that takes message fields as separate parameters; Send returns nothing,
 * while SendReceive returns a reply message.
 */
using System.ServiceModel;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [ServiceContract, ServiceKnownType(typeof(ServicebusMessageRest))]
    public interface IServicebusRest
    {
        [OperationContract(Name = "Send")]
        void Send(string messageId, string messageType, byte[] message, bool isQueued);

        [OperationContract(Name = "SendReceive")]
        IServicebusMessageRest SendReceive(string messageId, string messageType, byte[] message, bool isQueued);
    }
}
