/*
 * Sends a failing one-way message on its own thread, waits up to 30 seconds for that thread to
 * end, and expects the handler to have run exactly once.
 */
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class SendAsyncThreadTests
    {
        [Fact]
        public void SendThatThrowsStaysOnItsThread()
        {
            var before = OneWayFailHandler.Calls;

            var thread = new OneWayFailMessage().SendAsyncThread(MessageProcessType.Local, false);

            Assert.True(thread.Join(30000));
            Assert.Equal(before + 1, OneWayFailHandler.Calls);
        }
    }
}
