/*
 * Declares three data-contract messages and two handlers, each exported with a MessageType key,
 * then sends a note and a question through every path. The sends go locally first, then remotely
 * to a server started in this process, then as Json, and last through the basic HTTPS proxy. A
 * handler is paired with its message only by the shared MessageType key. The server must be
 * running before the remote calls, and the finally stops it even when a send throws.
 */
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using DALNOVAN.Integration.Servicebus.Core;
using DALNOVAN.Integration.Servicebus.Stubs;

namespace Example
{
    [DataContract, Export(typeof(IMessageBase)), ExportMetadata("MessageType", TestMessageRegistry.OneWayPassTest)]
    public class Note : MessageBase
    {
        [DataMember] public string Text { get; set; }
    }

    [DataContract, Export(typeof(IMessageBase)), ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassTest)]
    public class Question : MessageBase
    {
        [DataMember] public string Text { get; set; }
    }

    [DataContract, Export(typeof(IMessageBase)), ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassResponseTest)]
    public class Answer : MessageBase
    {
        [DataMember] public string Text { get; set; }
    }

    [Export(typeof(IMessageHandler)), ExportMetadata("MessageType", TestMessageRegistry.OneWayPassTest)]
    public class NoteHandler : RequestHandler
    {
        public override void Handle(object message)
        {
            LogMessageReceipt(message);
            Console.WriteLine("Note handler got: " + ((Note)message).Text);
        }
    }

    [Export(typeof(IMessageHandler)), ExportMetadata("MessageType", TestMessageRegistry.TwoWayPassTest)]
    public class QuestionHandler : RequestResponseHandler
    {
        /// <summary>
        /// Returns a new Answer, which travels back to the sender as the reply to the Question.
        /// </summary>
        public override IMessageBase HandleRequestResponse(object message)
        {
            LogMessageReceipt(message);
            var text = ((Question)message).Text;
            Console.WriteLine("Question handler got: " + text);
            // The reply is the upper-cased text plus its length. "hi there" gives "HI THERE (8
            // characters)", and an empty text gives " (0 characters)".
            return new Answer { Text = text.ToUpperInvariant() + " (" + text.Length + " characters)" };
        }
    }

    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // With no arguments the text is an empty string, and it still goes through every send
            // below.
            var text = string.Join(" ", args);
            var server = ServicebusServer.Start(CoreConfiguration.Current.ServicebusUrl, ConfigurationManager.AppSettings["ServicebusBasicUrl"]);
            try
            {
                new Note { Text = text }.Send(MessageProcessType.Local);
                Console.WriteLine("Local reply: " + new Question { Text = text }.SendReceive<Answer>(MessageProcessType.Local).Text);

                new Note { Text = text }.Send(MessageProcessType.Remote);
                Console.WriteLine("Remote reply: " + new Question { Text = text }.SendReceive<Answer>(MessageProcessType.Remote).Text);

                // This overload returns the reply envelope rather than a typed message, so the
                // body is unpacked with GetUntypedMessage and cast.
                var json = await MessagingSenderWcf.SendReceiveAsync(SerializationFormat.Json, new Question { Text = text }, MessageProcessType.Remote);
                Console.WriteLine("Remote Json reply: " + ((Answer)json.GetUntypedMessage()).Text);

                // The basic proxy takes a ready envelope, so the Question is wrapped here with the
                // Xml format before sending.
                var basic = new ServicebusWcfBasicProxy().SendReceive(MessagingSenderWcf.GetServiceBusMessage(SerializationFormat.Xml, new Question { Text = text }));
                Console.WriteLine("Basic HTTPS reply: " + ((Answer)basic.GetUntypedMessage()).Text);
            }
            finally
            {
                await server.StopAsync();
            }
        }
    }
}
