/*
 * Builds envelopes in both formats and reads their bodies back, checking the message type, queue
 * flag, content type and fields, and that an unknown content type cannot be read.
 */
using System.IO;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class SerializerTests
    {
        [Theory]
        [InlineData(SerializationFormat.Xml)]
        [InlineData(SerializationFormat.Json)]
        public void EnvelopeRoundTripKeepsFieldsAndMessageId(SerializationFormat format)
        {
            // Non-ASCII and markup characters check that both formats escape and restore the text.
            var sent = new OneWayPassMessage { Text = "héllo <world>", Number = 42 };

            // The third argument sets IsQueued, which is checked below.
            var envelope = MessagingSenderWcf.GetServiceBusMessage(format, sent, true);
            var read = (OneWayPassMessage)envelope.GetUntypedMessage();

            Assert.Equal(TestMessageRegistry.OneWayPassTest, envelope.MessageType);
            Assert.True(envelope.IsQueued);
            Assert.Equal(format, Serializer.GetSerializationFormat(envelope.ContentType));
            // MessageId must survive, since other tests find received messages by it.
            Assert.Equal(sent.MessageId, read.MessageId);
            Assert.Equal(sent.Text, read.Text);
            Assert.Equal(sent.Number, read.Number);
        }

        [Fact]
        public void EnvelopeFromSerializedBodyCarriesTheGivenMessageType()
        {
            var sent = new OneWayPassMessage { Text = "body" };

            // The body is serialized on its own and then wrapped with an explicit message type.
            // The using disposes the stream after the envelope is read.
            using (var body = MessagingSenderWcf.SerializeMessageBody(SerializationFormat.Json, sent))
            {
                var envelope = MessagingSenderWcf.GetServiceBusMessage(SerializationFormat.Json, body, TestMessageRegistry.OneWayPassTest);

                Assert.Equal(TestMessageRegistry.OneWayPassTest, envelope.MessageType);
                Assert.Equal(sent.Text, ((OneWayPassMessage)envelope.GetUntypedMessage()).Text);
            }
        }

        [Fact]
        public void UnknownContentTypeCannotBeDeserialized()
        {
            var envelope = MessagingSenderWcf.GetServiceBusMessage(SerializationFormat.Xml, new OneWayPassMessage());
            // An unknown content type maps to Invalid, which has no serializer, so reading the
            // body throws a non-retryable SbApplicationException.
            envelope.ContentType = "text/plain";

            Assert.Equal(SerializationFormat.Invalid, Serializer.GetSerializationFormat(envelope.ContentType));
            var ex = Assert.Throws<SbApplicationException>(() => envelope.GetUntypedMessage());
            Assert.False(ex.RetrySupported);
        }
    }
}
