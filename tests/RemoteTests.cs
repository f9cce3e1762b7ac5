using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DALNOVAN.Integration.Servicebus.Core;
using DALNOVAN.Integration.Servicebus.Stubs;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    /// <summary>
    /// Starts the service bus stand-in on the addresses that VIMT.Config and App.config name.
    /// </summary>
    public sealed class ServicebusServerFixture : IAsyncDisposable
    {
        /// <summary>
        /// The field initializer starts the server, so it is listening as soon as xUnit builds the
        /// fixture.
        /// </summary>
        private readonly WebApplication _Server = ServicebusServer.Start(
            CoreConfiguration.Current.ServicebusUrl, ConfigurationManager.AppSettings["ServicebusBasicUrl"]);

        public ValueTask DisposeAsync()
        {
            return _Server.DisposeAsync();
        }
    }

    public class RemoteTests : IClassFixture<ServicebusServerFixture>
    {
        [Fact]
        public void RemoteSendReachesTheHandler()
        {
            var sent = new OneWayPassMessage { Text = "remote", Number = 7 };

            sent.Send(MessageProcessType.Remote);

            // Received is shared with LocalSendTests, so the MessageId picks out this test's
            // message. Text and Number must both survive the wire.
            var received = OneWayPassHandler.Received.Single(message => message.MessageId == sent.MessageId);
            Assert.Equal("remote", received.Text);
            Assert.Equal(7, received.Number);
        }

        [Fact]
        public void RemoteSendReceiveReturnsTheHandlersReply()
        {
            var reply = new TwoWayPassMessage { Text = "sync" }.SendReceive<TwoWayPassResponseMessage>(MessageProcessType.Remote);

            Assert.Equal("SYNC", reply.Text);
        }

        [Fact]
        public async Task RemoteSendReceiveAsyncReturnsTheHandlersReply()
        {
            var reply = await new TwoWayPassMessage { Text = "async" }.SendReceiveAsync<TwoWayPassResponseMessage>(MessageProcessType.Remote);
            // The Json overload returns the raw envelope, and its ContentType shows that the reply
            // came back in the request's format.
            var jsonReply = await MessagingSenderWcf.SendReceiveAsync(SerializationFormat.Json, new TwoWayPassMessage { Text = "json" }, MessageProcessType.Remote);

            Assert.Equal("ASYNC", reply.Text);
            Assert.Equal(SerializationFormat.Json, Serializer.GetSerializationFormat(jsonReply.ContentType));
            Assert.Equal("JSON", ((TwoWayPassResponseMessage)jsonReply.GetUntypedMessage()).Text);
        }

        [Fact]
        public void HandlerFailureEndsInFaultWithoutRetries()
        {
            // Calls is static and shared with SendAsyncThreadTests, so the test compares against
            // the count taken here.
            var before = OneWayFailHandler.Calls;

            // The handler's exception text comes back as the fault message. A count that rose by
            // exactly one shows the fault was not retried.
            var fault = Assert.Throws<FaultException>(() => new OneWayFailMessage().Send(MessageProcessType.Remote));

            Assert.Equal("the fail test handler failed", fault.Message);
            Assert.Equal(before + 1, OneWayFailHandler.Calls);
        }

        [Fact]
        public void BasicProxySendReceiveOverHttps()
        {
            // The basic proxy takes a ready envelope, so the message is wrapped here with the Xml
            // format.
            var request = MessagingSenderWcf.GetServiceBusMessage(SerializationFormat.Xml, new TwoWayPassMessage { Text = "basic" });

            var reply = new ServicebusWcfBasicProxy().SendReceive(request);

            Assert.Equal("BASIC", ((TwoWayPassResponseMessage)reply.GetUntypedMessage()).Text);
        }
    }
}
