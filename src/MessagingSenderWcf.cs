/*
 * Wraps messages into WCF service-bus envelopes and sends each one through a new
 * ServicebusWcfProxy per call. Every send path first calls GetServiceBusMessage. That method
 * serializes the body with SerializeMessageBody, copies the bytes, and sets the content type, the
 * message type and a queued flag. The flag is true only for MessageProcessType.RemoteQueued. The
 * extension overloads fix the format to Xml and default the process type to Remote, and the
 * generic SendReceive variants cast the reply's untyped message to the caller's type.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public static class MessagingSenderWcf
    {
        /// <summary>
        /// The stream only lives for the copy: ToArray returns a new byte array, so the envelope
        /// keeps its bytes after the using block disposes the stream. Here the message type comes
        /// from the message object itself, while the overload below takes it as a parameter.
        /// </summary>
        public static IServicebusMessageWcf GetServiceBusMessage(SerializationFormat serializationFormat, IMessageBase message, bool isQueued = false)
        {
            using (var messageStream = SerializeMessageBody(serializationFormat, message))
            {
                return new ServicebusMessageWcf
                {
                    ContentType = Serializer.GetContentType(serializationFormat),
                    MessageType = message.GetMessageType(),
                    IsQueued = isQueued,
                    Message = messageStream.ToArray()
                };
            }
        }

        /// <summary>
        /// The given stream is read with ToArray and is not disposed here; it stays owned by the
        /// caller. A serialized body carries no export metadata, so the caller names its message
        /// type.
        /// </summary>
        public static IServicebusMessageWcf GetServiceBusMessage(SerializationFormat serializationFormat, MemoryStream message, string messageType, bool isQueued = false)
        {
            return new ServicebusMessageWcf
            {
                ContentType = Serializer.GetContentType(serializationFormat),
                MessageType = messageType,
                IsQueued = isQueued,
                Message = message.ToArray()
            };
        }

        /// <summary>
        /// The returned stream is left open and is owned by the caller, which here is
        /// GetServiceBusMessage's using block. Its position is not reset, so a caller that reads it
        /// as a stream, rather than through ToArray, may need to rewind it first.
        /// </summary>
        public static MemoryStream SerializeMessageBody(SerializationFormat serializationFormat, IMessageBase message)
        {
            var messageStream = new MemoryStream();
            Serializer.Serialize(messageStream, message, serializationFormat);
            return messageStream;
        }

        public static void Send(SerializationFormat serializationFormat, IMessageBase message,
                                MessageProcessType messageProcessType)
        {
            // Queued delivery is requested on the envelope only when the process type is
            // RemoteQueued; Remote and every other value produce an unqueued envelope.
            var serviceBusMessage = GetServiceBusMessage(serializationFormat, message, messageProcessType == MessageProcessType.RemoteQueued);
            var proxy = new ServicebusWcfProxy();
            proxy.Send(serviceBusMessage, messageProcessType);
        }
        
        /// <summary>
        /// This extension form always serializes as Xml; callers that need another format must use
        /// the three-argument overload.
        /// </summary>
        public static void Send(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote)
        {
            Send(SerializationFormat.Xml, message, messageProcessType);
        }

        public static async Task SendAsync(SerializationFormat serializationFormat, IMessageBase message,
                                           MessageProcessType messageProcessType)
        {
            var serviceBusMessage = GetServiceBusMessage(serializationFormat, message, messageProcessType == MessageProcessType.RemoteQueued);
            var proxy = new ServicebusWcfProxy();
            await proxy.SendAsync(serviceBusMessage, messageProcessType);
        }

        /// <summary>
        /// SendAsyncThreadWrapper captures the message and process type so that PluginThread.Exec
        /// receives a parameterless delegate. The returned Thread is whatever PluginThread.Exec
        /// hands back.
        /// </summary>
        public static Thread SendAsyncThread(this IMessageBase message, MessageProcessType messageProcessType, bool checkConnectivityBeforeThread)
        {
            var exec = new SendAsyncThreadWrapper(message, messageProcessType);
            return PluginThread.Exec(exec.Exec);
        }

        private class SendAsyncThreadWrapper
        {
            readonly IMessageBase _Message;
            readonly MessageProcessType _MessageProcessType;
            public SendAsyncThreadWrapper(IMessageBase message, MessageProcessType messageProcessType)
            {
                _Message = message;
                _MessageProcessType = messageProcessType;
            }

            public void Exec()
            {
                // This call resolves to the extension overload, so the message is sent
                // synchronously in Xml format with a blocking proxy call.
                Send(_Message, _MessageProcessType);
            }
        }

        public static Task SendAsync(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote)
        {
            return SendAsync(SerializationFormat.Xml, message, messageProcessType);
        }

        public static IServicebusMessageWcf SendReceive(SerializationFormat serializationFormat, IMessageBase message,
                                                     MessageProcessType messageProcessType)
        {
            var serviceBusMessage = GetServiceBusMessage(serializationFormat, message, messageProcessType == MessageProcessType.RemoteQueued);
            var proxy = new ServicebusWcfProxy();
            return proxy.SendReceive(serviceBusMessage, messageProcessType);
        }

        public static IServicebusMessageWcf SendReceive(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote)
        {
            return SendReceive(SerializationFormat.Xml, message, messageProcessType);
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the reply holds a different type, and a
        /// null untyped message comes back as null.
        /// </summary>
        public static T SendReceive<T>(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote) where T : class
        {
            var serviceBusMessage = message.SendReceive(messageProcessType);
            var untypedMessage = serviceBusMessage.GetUntypedMessage();
            return (T)untypedMessage;
        }

        public static async Task<IServicebusMessageWcf> SendReceiveAsync(SerializationFormat serializationFormat, IMessageBase message,
                                                                      MessageProcessType messageProcessType)
        {
            var serviceBusMessage = GetServiceBusMessage(serializationFormat, message, messageProcessType == MessageProcessType.RemoteQueued);
            var proxy = new ServicebusWcfProxy();
            return await proxy.SendReceiveAsync(serviceBusMessage, messageProcessType);
        }
        
        public static async Task<T> SendReceiveAsync<T>(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote) where T : class
        {
            // This goes through the extension overload below, so the request is Xml-serialized,
            // and the same cast rule as the synchronous generic version applies.
            var serviceBusMessage = await SendReceiveAsync(message, messageProcessType);
            var untypedMessage = serviceBusMessage.GetUntypedMessage();
            return (T)untypedMessage;
        }

        public static Task<IServicebusMessageWcf> SendReceiveAsync(this IMessageBase message, MessageProcessType messageProcessType = MessageProcessType.Remote)
        {
            return SendReceiveAsync(SerializationFormat.Xml, message, messageProcessType);
        }
    }
}
