/*
 * Message shape for the WCF contract: content and message type, queued flag, payload bytes.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public interface IServicebusMessageWcf
    {
        String ContentType { get; set; }
        String MessageType { get; set; }
        bool IsQueued { get; set; }
        Byte[] Message { get; set; }
    }
}
