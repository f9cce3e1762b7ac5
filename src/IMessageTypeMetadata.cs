/*
 * Read-only metadata view exposing one string that names a message type.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public interface IMessageTypeMetadata
    {
        string MessageType { get; }
    }    
}
