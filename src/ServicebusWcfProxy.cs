/*
 * Service bus client that either sends messages over WCF or processes them in-process, depending
 * on the MessageProcessType argument. The network path uses a custom binding with binary encoding
 * over HTTP or HTTPS, chosen from the scheme of a URL read lazily from CoreConfiguration. That
 * path runs through NetworkCallManager.Execute on the InnerChannel of ProxyInterfaceBase. The
 * local path looks up a handler with MessageHandlerProvider by the message's MessageType and
 * passes it the unwrapped payload. For two-way calls, the handler's reply is re-wrapped with
 * MessagingSenderWcf to mirror the request's encoding and queued flag.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class ServicebusWcfProxy : ProxyInterfaceBase<IServicebusWcf>
    {
        /// <summary>
        /// Compared against the upper-cased URL, so the scheme test ignores case.
        /// </summary>
        private const string Https = "HTTPS";

        /// <summary>
        /// Cache for the configured URL; always read through the Url property, which fills it on
        /// first use.
        /// </summary>
        private string _Url;
        protected override Binding GetBinding()
        {
            var bindingElements = GetBindingElements();
            // The element list places encoding before transport, as a WCF custom binding needs the
            // transport element last. All four timeouts are set to ten minutes.
            var binding = new CustomBinding(bindingElements)
                           {
                               ReceiveTimeout = new TimeSpan(0, 10, 0),
                               SendTimeout = new TimeSpan(0, 10, 0),
                               OpenTimeout = new TimeSpan(0, 10, 0),
                               CloseTimeout = new TimeSpan(0, 10, 0)
                           };

            return binding;
        }

        private bool InternaSend(IServicebusMessageWcf messageWcf)
        {
            // send one way message
            InnerChannel.Send(messageWcf);

            return true;
        }

        private BindingElement GetTransportBindingElement()
        {
            BindingElement element;
            if (Url.ToUpper().StartsWith(Https))
            {
                // Both size limits are raised to int.MaxValue so large binary payloads are not
                // rejected by the default caps; the HTTP branch uses the same values.
                element = new HttpsTransportBindingElement
                          {
                              MaxBufferSize = int.MaxValue,
                              MaxReceivedMessageSize = int.MaxValue
                          };
            }
            else
            {
                element = new HttpTransportBindingElement
                           {
                               MaxBufferSize = int.MaxValue,
                               MaxReceivedMessageSize = int.MaxValue
                           };
            }

            return element;
        }

        private IEnumerable<BindingElement> GetBindingElements()
        {
            var transport = GetTransportBindingElement();
            var encoding = new BinaryMessageEncodingBindingElement();

            // Order matters: binary encoding first, transport last.
            var bindingElements = new List<BindingElement> {encoding, transport};
            return bindingElements;
        }

        private static IMessageHandler GetMessageHandler(IServicebusMessageWcf messageWcf)
        {
            // Is this message handled?
            var messageHandler = MessageHandlerProvider.GetMessageHandler(messageWcf.MessageType);

            return messageHandler;
        }

        /// <summary>
        /// Local one-way path: resolves the handler by MessageType, unwraps the payload with
        /// GetUntypedMessage and calls Handle synchronously on the caller's thread.
        /// </summary>
        private static void ExecOneWayMessage(IServicebusMessageWcf messageWcf)
        {
            var messageHandler = GetMessageHandler(messageWcf);

            // get message type befrore serialization
            var message = messageWcf.GetUntypedMessage();

            messageHandler.Handle(message);
        }

        /// <summary>
        /// Local two-way path. A null handler response returns null instead of an envelope.
        /// Otherwise the reply is wrapped using the serialization format derived from the request's
        /// ContentType and the request's IsQueued flag, so it mirrors the request's encoding.
        /// </summary>
        private static IServicebusMessageWcf ExecTwoWayMessage(IServicebusMessageWcf messageWcf)
        {
            var messageHandler = GetMessageHandler(messageWcf);
            
            // get message type befrore serialization
            var message = messageWcf.GetUntypedMessage();

            // if the sender was sending a 2-way request, then this response will contain the response (with-in its response property)
            var response = messageHandler.HandleRequestResponse(message);

            // create response message      
            return response == null ? null : MessagingSenderWcf.GetServiceBusMessage(Serializer.GetSerializationFormat(messageWcf.ContentType), response, messageWcf.IsQueued);
        }


        protected override EndpointAddress GetEndpointAddress()
        {
            var endpointUri = new Uri(Url);

            return new EndpointAddress(endpointUri);
        }

        /// <summary>
        /// The URL is read from CoreConfiguration on first access and cached. Because the test is
        /// IsNullOrEmpty, a null or empty configured value is read again on every access instead of
        /// being kept.
        /// </summary>
        protected string Url
        {
            get
            {
                if (string.IsNullOrEmpty(_Url))
                    _Url = CoreConfiguration.Current.ServicebusUrl;

                return _Url;
            }
        }

        /// <summary>
        /// The Local branch skips both the network and NetworkCallManager and returns once the
        /// handler finishes. Any other process type sends one way over the channel.
        /// </summary>
        public void Send(IServicebusMessageWcf messageWcf,  MessageProcessType messageProcessType)
        {
            // if this is meant to be processed locally only (not sent via web services), process the message with the message handlers
            if (messageProcessType == MessageProcessType.Local)
            {
                ExecOneWayMessage(messageWcf);
                return;
            }
            NetworkCallManager.Execute(() => InternaSend(messageWcf));
        }

        public async Task SendAsync(IServicebusMessageWcf messageWcf, MessageProcessType messageProcessType)
        {
            // if this is meant to be processed locally only (not sent via web services), process the message with the message handlers
            if (messageProcessType == MessageProcessType.Local)
            {
                // The local handler runs on a thread-pool task, so the caller's await does not
                // block on it. Handler exceptions surface when the task is awaited.
                Action execlocal = () => ExecOneWayMessage(messageWcf);
                await Task.Factory.StartNew(execlocal);
                return;
            }

            // Deferred as a factory so the blocking channel Send starts only when
            // NetworkCallManager invokes it.
            Func<Task> sendMessage = () => Task.Factory.StartNew(() =>
                                                                 {
                                                                     // send one way message
                                                                     InnerChannel.Send(messageWcf);
                                                                 });
            await NetworkCallManager.Execute(sendMessage);
        }

        /// <summary>
        /// In Local mode the result comes straight from the handler and can be null. Otherwise it
        /// is the reply envelope from the remote service.
        /// </summary>
        public IServicebusMessageWcf SendReceive(IServicebusMessageWcf messageWcf, MessageProcessType messageProcessType)
        {
            // if this is meant to be processed locally..
            if(messageProcessType == MessageProcessType.Local)
                return ExecTwoWayMessage(messageWcf);
            
            // else perform a regular http request/response...
            return NetworkCallManager.Execute(() => InnerChannel.SendReceive(messageWcf));
        }

        public async Task<IServicebusMessageWcf> SendReceiveAsync(IServicebusMessageWcf messageWcf, MessageProcessType messageProcessType)
        {
            // if this is meant to be processed locally..
            if (messageProcessType == MessageProcessType.Local)
            {
                // Runs the local two-way handling on a thread-pool task. A null handler response
                // completes the task with null.
                Func<IServicebusMessageWcf> execLocal = () => ExecTwoWayMessage(messageWcf);

                return await Task.Factory.StartNew(execLocal);
            }

            // Same deferral as SendAsync, returning the channel's reply envelope as the task
            // result.
            Func<Task<IServicebusMessageWcf>> networkCall = () => Task.Factory.StartNew(() => InnerChannel.SendReceive(messageWcf));
            var response = await NetworkCallManager.Execute(networkCall);
            return response;
        }
    }
}
