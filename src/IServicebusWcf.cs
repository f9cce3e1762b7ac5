/*
 * Declares a WCF contract passing whole message objects; ServiceKnownType lets the serializer
 * resolve the interface-typed values to ServicebusMessageWcf.
 */
using System.ServiceModel;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [ServiceContract, ServiceKnownType(typeof(ServicebusMessageWcf))]
    public interface IServicebusWcf
    {
        [OperationContract(Name = "Send")]
        void Send(IServicebusMessageWcf messageWcf);

        [OperationContract(Name = "SendReceive")]
        IServicebusMessageWcf SendReceive(IServicebusMessageWcf messageWcf);
    }
}
