/*
 * Client proxy for the IServicebusWcf contract over a basic HTTP binding with transport security.
 * The binding and endpoint overrides feed the ProxyInterfaceBase base class, and the send methods
 * use its InnerChannel. Every public send goes through NetworkCallManager.Execute. The async
 * variants hand Execute a delegate that starts a thread-pool task wrapping the blocking channel
 * call. The endpoint URL comes from the ServicebusBasicUrl app setting.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading.Tasks;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class ServicebusWcfBasicProxy : ProxyInterfaceBase<IServicebusWcf>
    {
        /// <summary>
        /// Read from appSettings when the instance is constructed. If the key is missing the value
        /// is null, and new Uri(null) in GetEndpointAddress throws ArgumentNullException.
        /// </summary>
        private readonly string _Url = ConfigurationManager.AppSettings["ServicebusBasicUrl"];

        protected override System.ServiceModel.Channels.Binding GetBinding()
        {
            // Transport security mode requires an https endpoint address. All four timeouts are
            // ten minutes, so a stalled call can block for that long before failing.
            var basicHttpBinding = new BasicHttpBinding(BasicHttpSecurityMode.Transport)
                                    {
                                        ReceiveTimeout = new TimeSpan(0, 10, 0),
                                        SendTimeout = new TimeSpan(0, 10, 0),
                                        OpenTimeout = new TimeSpan(0, 10, 0),
                                        CloseTimeout = new TimeSpan(0, 10, 0)
                                    };

            return basicHttpBinding;
        }

        protected override EndpointAddress GetEndpointAddress()
        {
            var endpointUri = new Uri(_Url);

            return new EndpointAddress(endpointUri);
        }

        /// <summary>
        /// Returns true unconditionally, so a failed Send shows up as an exception and never as
        /// false.
        /// </summary>
        private bool InternaSend(IServicebusMessageWcf messageWcf)
        {
            // send one way message
            InnerChannel.Send(messageWcf);

            return true;
        }

        public void Send(IServicebusMessageWcf messageWcf)
        {
            // The boolean produced by InternaSend is discarded, so callers see only completion or
            // an exception.
            NetworkCallManager.Execute(() => InternaSend(messageWcf));
        }

        public async Task SendAsync(IServicebusMessageWcf messageWcf)
        {
            // Wrapped as a task factory rather than a started task, so the blocking Send begins
            // only when NetworkCallManager invokes the delegate.
            Func<Task> sendMessage = () => Task.Factory.StartNew(() =>
                                                                 {
                                                                     // send one way message
                                                                     InnerChannel.Send(messageWcf);
                                                                 });
            await NetworkCallManager.Execute(sendMessage);
        }

        public IServicebusMessageWcf SendReceive(IServicebusMessageWcf messageWcf)
        {
            return NetworkCallManager.Execute(() => InnerChannel.SendReceive(messageWcf));
        }

        public async Task<IServicebusMessageWcf> SendReceiveAsync(IServicebusMessageWcf messageWcf)
        {
            // Same deferral as SendAsync; the task's result is the reply envelope from the
            // channel's two-way SendReceive.
            Func<Task<IServicebusMessageWcf>> networkCall = () => Task.Factory.StartNew(() =>
                                                                                         {
                                                                                             // send two way message
                                                                                             var responseMessage = InnerChannel.SendReceive(messageWcf);

                                                                                             return responseMessage;
                                                                                         });
            var response = await NetworkCallManager.Execute(networkCall);
            return response;
        }
    }
}
