/*
 * Service bus message shape: an id, a type name, a queued flag and a raw byte payload.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{

    public interface IServicebusMessageRest
    {
        string MessageId { get; set; }

        string MessageType { get; set; }

        bool IsQueued { get; set; }

        byte[] Message { get; set; }
    }
}
