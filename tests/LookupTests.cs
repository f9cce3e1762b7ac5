/*
 * Checks how handlers and messages are resolved by MessageType key. A configured handler wins,
 * then a MEF export, and an unknown key falls back to the default handler.
 */
using System;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class LookupTests
    {
        [Fact]
        public void HandlerComesFromConfigurationThenMefThenDefault()
        {
            Assert.IsType<ConfiguredHandler>(MessageHandlerProvider.GetMessageHandler("ConfiguredTest"));
            Assert.IsType<OneWayPassHandler>(MessageHandlerProvider.GetMessageHandler(TestMessageRegistry.OneWayPassTest));
            // The test configuration's default handler is the ConfiguredTest entry, so an unknown
            // key gives ConfiguredHandler.
            Assert.IsType<ConfiguredHandler>(MessageHandlerProvider.GetMessageHandler("UnknownTest"));
        }

        [Fact]
        public void ConfiguredHandlerThatNamesNoTypeCannotBeRetried()
        {
            // The BadClassTest entry names a type that cannot be loaded. The exception is marked
            // non-retryable, since retrying cannot make the type appear.
            var ex = Assert.Throws<SbApplicationException>(() => MessageHandlerProvider.GetMessageHandler("BadClassTest"));

            Assert.False(ex.RetrySupported);
        }

        [Fact]
        public void MessageProviderCreatesTheExportForItsKey()
        {
            var first = MessageProvider.GetMessage(TestMessageRegistry.TwoWayPassTest);

            Assert.IsType<TwoWayPassMessage>(first);
            // Each call builds a new instance, and a key with no export gives null.
            Assert.NotSame(first, MessageProvider.GetMessage(TestMessageRegistry.TwoWayPassTest));
            Assert.Null(MessageProvider.GetMessage("UnknownTest"));
        }

        [Fact]
        public void MessageTypeIsStringOrTheExportKey()
        {
            // A plain string maps to "string", while a message maps to the key in its
            // ExportMetadata.
            Assert.Equal("string", "text".GetMessageType());
            Assert.Equal(TestMessageRegistry.TwoWayPassTest, new TwoWayPassMessage().GetMessageType());
        }

        [Fact]
        public void HandlerBasesRefuseTheOtherStyle()
        {
            // Each handler base throws NotSupportedException when called in the style it does not
            // serve.
            Assert.Throws<NotSupportedException>(() => new OneWayPassHandler().HandleRequestResponse(new OneWayPassMessage()));
            Assert.Throws<NotSupportedException>(() => new TwoWayPassHandler().Handle(new TwoWayPassMessage()));
        }
    }
}
