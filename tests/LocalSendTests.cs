/*
 * Runs one-way and request-response messages with Local processing, both sync and async, and
 * expects the MEF-exported handlers in this process to receive and answer them.
 */
using System.Linq;
using System.Threading.Tasks;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class LocalSendTests
    {
        [Fact]
        public void LocalSendAndSendReceiveRunTheMefHandler()
        {
            var sent = new OneWayPassMessage { Text = "local" };

            sent.Send(MessageProcessType.Local);
            var reply = new TwoWayPassMessage { Text = "local" }.SendReceive<TwoWayPassResponseMessage>(MessageProcessType.Local);

            // Received is a static collection shared with other tests that send this type, so the
            // message is found by its MessageId rather than by position.
            Assert.Equal("local", OneWayPassHandler.Received.Single(message => message.MessageId == sent.MessageId).Text);
            // The two-way handler answers with the upper-cased text: "local" becomes "LOCAL".
            Assert.Equal("LOCAL", reply.Text);
        }

        [Fact]
        public async Task LocalSendAsyncAndSendReceiveAsyncRunTheMefHandler()
        {
            var sent = new OneWayPassMessage { Text = "local async" };

            await sent.SendAsync(MessageProcessType.Local);
            var reply = await new TwoWayPassMessage { Text = "local async" }.SendReceiveAsync<TwoWayPassResponseMessage>(MessageProcessType.Local);

            Assert.Equal("local async", OneWayPassHandler.Received.Single(message => message.MessageId == sent.MessageId).Text);
            Assert.Equal("LOCAL ASYNC", reply.Text);
        }
    }
}
