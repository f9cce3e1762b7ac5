/*
 * Defines test messages and handlers exported through MEF, each tagged with a "MessageType"
 * metadata key so the bus can pair a message type with its handler. The handlers record what they
 * receive in static fields that tests read. Running the whole assembly as one xUnit collection
 * stops test classes from running in parallel, so they do not mix up those shared statics.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Runtime.Serialization;
using System.Threading;
using DALNOVAN.Integration.Servicebus.Core;

// The handlers record what they get in static fields, which the tests read in turn.
[assembly: Xunit.CollectionBehavior(Xunit.CollectionBehavior.CollectionPerAssembly)]

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    /// <summary>
    /// Only the DataMember properties are serialized, so they are the only message data that
    /// travels.
    /// </summary>
    [DataContract]
    [Export(typeof(IMessageBase))]
    [ExportMetadata("MessageType", TestMessageRegistry.OneWayPassTest)]
    public class OneWayPassMessage : MessageBase
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public int Number { get; set; }
    }

    /// <summary>
    /// It has no members, so only its type is sent.
    /// </summary>
    [DataContract]
    [Export(typeof(IMessageBase))]
    [ExportMetadata("MessageType", TestMessageRegistry.OneWayFailTest)]
    public class OneWayFailMessage : MessageBase
    {
    }

    [DataContract]
    [Export(typeof(IMessageBase))]
    [ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassTest)]
    public class TwoWayPassMessage : MessageBase
    {
        [DataMember]
        public string Text { get; set; }
    }

    [DataContract]
    [Export(typeof(IMessageBase))]
    [ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassResponseTest)]
    public class TwoWayPassResponseMessage : MessageBase
    {
        [DataMember]
        public string Text { get; set; }
    }

    [Export(typeof(IMessageHandler))]
    [ExportMetadata("MessageType", TestMessageRegistry.OneWayPassTest)]
    public class OneWayPassHandler : RequestHandler
    {
        /// <summary>
        /// This queue is static so tests can inspect it, and concurrent so several threads can
        /// enqueue safely. Nothing here clears it.
        /// </summary>
        public static readonly ConcurrentQueue<OneWayPassMessage> Received = new ConcurrentQueue<OneWayPassMessage>();

        public override void Handle(object message)
        {
            // Throws InvalidCastException if the bus passes any other type.
            Received.Enqueue((OneWayPassMessage)message);
        }
    }

    [Export(typeof(IMessageHandler))]
    [ExportMetadata("MessageType", TestMessageRegistry.OneWayFailTest)]
    public class OneWayFailHandler : RequestHandler
    {
        /// <summary>
        /// Counts calls with Interlocked, so a test can confirm the handler ran even though it
        /// always throws.
        /// </summary>
        public static int Calls;

        public override void Handle(object message)
        {
            Interlocked.Increment(ref Calls);
            throw new InvalidOperationException("the fail test handler failed");
        }
    }

    [Export(typeof(IMessageHandler))]
    [ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassTest)]
    public class TwoWayPassHandler : RequestResponseHandler
    {
        public override IMessageBase HandleRequestResponse(object message)
        {
            // Upper-cases the request text, so "abc" becomes "ABC"; a null Text throws
            // NullReferenceException.
            return new TwoWayPassResponseMessage { Text = ((TwoWayPassMessage)message).Text.ToUpperInvariant() };
        }
    }

    /// <summary>
    /// The handler that App.config names for ConfiguredTest and, through it, as the default.
    /// </summary>
    public class ConfiguredHandler : RequestHandler
    {
        /// <summary>
        /// Does nothing, so any message it receives is accepted without effect.
        /// </summary>
        public override void Handle(object message)
        {
        }
    }

    /// <summary>
    /// Exports the same empty handling under the literal key "ConfiguredTest", which has no
    /// TestMessageRegistry constant.
    /// </summary>
    [Export(typeof(IMessageHandler))]
    [ExportMetadata("MessageType", "ConfiguredTest")]
    public class ExportedForConfiguredHandler : ConfiguredHandler
    {
    }
}
