/*
 * Reads the receiver and sender sections of the test App.config and checks how their lookups
 * behave.
 */
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class ConfigurationReaderTests
    {
        [Fact]
        public void ReceiverConfigurationIsReadFromTheAppConfig()
        {
            var configuration = ServicebusReceiverConfiguration.Current;

            var listener = configuration.GetListenerConfigrautionByname("Orders");
            Assert.Equal("orders", listener.MessagingEntity);
            Assert.Equal(4, listener.ThreadCount);
            // The name lookup is case sensitive: "Orders" is found, but "orders" gives null.
            Assert.Null(configuration.GetListenerConfigrautionByname("orders"));
            // The configuration still loads even though this entry names a type that does not
            // exist. The failure shows only when a handler is created, as LookupTests checks.
            Assert.Equal("No.Such.Handler, No.Such.Assembly", configuration.GetMessageHandlerByMessageType("BadClassTest").FullClassName);
            Assert.Equal("ConfiguredTest", configuration.DefaultMessageHandler.MessageType);
        }

        [Fact]
        public void SenderConfigurationParsesItsSerializationFormat()
        {
            var sender = ServicebusSenderConfiguration.Current.GetSenderConfigurationByName("Orders");

            Assert.Equal("orders", sender.SendToMessagingEntity);
            Assert.Equal(SerializationFormat.Json, sender.SerializationFormat);
            // A name that is not configured gives null rather than an exception.
            Assert.Null(ServicebusSenderConfiguration.Current.GetSenderConfigurationByName("Unknown"));
        }
    }
}
