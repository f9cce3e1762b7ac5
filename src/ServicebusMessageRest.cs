/*
 * Plain data holder for a service bus message sent over REST: its identifier, type name, queued
 * flag and raw payload bytes.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
  public class ServicebusMessageRest : IServicebusMessageRest
  {
    public string MessageId { get; set; }

    public string MessageType { get; set; }

    public bool IsQueued { get; set; }

    public byte[] Message { get; set; }
  }
}
