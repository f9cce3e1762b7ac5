/*
 * Lists where a message is processed: locally, remotely, or remotely queued.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public enum MessageProcessType
    {
        Local,
        Remote,
        RemoteQueued
    }
}
