// Stand-in for the remote service bus, a separate server that cannot be had here. It serves the
// contract IServicebusWcf on loopback: binary SOAP 1.2 for ServicebusWcfProxy and SOAP 1.1 text
// over HTTPS for ServicebusWcfBasicProxy, and hands each message to the handler that this
// library's MessageHandlerProvider picks in the hosting process.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using DALNOVAN.Integration.Servicebus.Core;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace DALNOVAN.Integration.Servicebus.Stubs
{
    public static class ServicebusServer
    {
        private const string ContractNamespace = "http://tempuri.org/";
        private const string ActionPrefix = "http://tempuri.org/IServicebusWcf/";
        private const string FaultAction = "http://www.w3.org/2005/08/addressing/soap/fault";

        private static readonly MessageEncoder BinaryEncoder =
            new BinaryMessageEncodingBindingElement().CreateMessageEncoderFactory().Encoder;

        private static readonly MessageEncoder TextEncoder =
            new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8).CreateMessageEncoderFactory().Encoder;

        /// <summary>
        /// Listens on both URLs' scheme, host and port; the caller stops the returned host.
        /// </summary>
        public static WebApplication Start(string binaryUrl, string basicUrl)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            var app = builder.Build();
            app.Urls.Add(new Uri(binaryUrl).GetLeftPart(UriPartial.Authority));
            app.Urls.Add(new Uri(basicUrl).GetLeftPart(UriPartial.Authority));
            app.Run(Serve);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private static async Task Serve(HttpContext context)
        {
            var encoder = BinaryEncoder.IsContentTypeSupported(context.Request.ContentType) ? BinaryEncoder : TextEncoder;
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            body.Position = 0;
            var request = encoder.ReadMessage(body, int.MaxValue, context.Request.ContentType);

            Message reply;
            try
            {
                reply = Process(request, encoder.MessageVersion);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                reply = CreateMessage(encoder.MessageVersion, FaultAction, writer => WriteFault(writer, encoder.MessageVersion, ex.Message));
            }

            if (encoder.MessageVersion.Addressing != AddressingVersion.None)
                reply.Headers.RelatesTo = request.Headers.MessageId;

            var output = new MemoryStream();
            encoder.WriteMessage(reply, output);
            context.Response.ContentType = encoder.ContentType;
            await context.Response.Body.WriteAsync(output.ToArray());
        }

        private static Message Process(Message request, MessageVersion version)
        {
            using (var reader = request.GetReaderAtBodyContents())
            {
                var operation = reader.LocalName;
                reader.ReadStartElement();
                var envelope = (IServicebusMessageWcf)CreateSerializer("messageWcf").ReadObject(reader);
                Console.WriteLine("{0} {1}", operation, envelope.MessageType);

                var handler = MessageHandlerProvider.GetMessageHandler(envelope.MessageType);
                if (operation == "Send")
                {
                    handler.Handle(envelope.GetUntypedMessage());
                    return CreateMessage(version, ActionPrefix + "SendResponse",
                                         writer => writer.WriteElementString("SendResponse", ContractNamespace, null));
                }

                var response = handler.HandleRequestResponse(envelope.GetUntypedMessage());
                var responseEnvelope = response == null
                    ? null
                    : MessagingSenderWcf.GetServiceBusMessage(Serializer.GetSerializationFormat(envelope.ContentType), response, envelope.IsQueued);
                return CreateMessage(version, ActionPrefix + "SendReceiveResponse", writer =>
                {
                    writer.WriteStartElement("SendReceiveResponse", ContractNamespace);
                    CreateSerializer("SendReceiveResult").WriteObject(writer, responseEnvelope);
                    writer.WriteEndElement();
                });
            }
        }

        private static DataContractSerializer CreateSerializer(string elementName)
        {
            return new DataContractSerializer(typeof(IServicebusMessageWcf), elementName, ContractNamespace,
                                              new[] { typeof(ServicebusMessageWcf) });
        }

        /// <summary>
        /// A SOAP 1.1 reply carries no Action header, which the basic client would refuse.
        /// </summary>
        private static Message CreateMessage(MessageVersion version, string action, Action<XmlWriter> writeBody)
        {
            var body = new MemoryStream();
            using (var writer = XmlWriter.Create(body))
            {
                writeBody(writer);
            }
            body.Position = 0;
            var soap11 = version.Addressing == AddressingVersion.None;
            return Message.CreateMessage(version, soap11 ? null : action, XmlReader.Create(body));
        }

        private static void WriteFault(XmlWriter writer, MessageVersion version, string reason)
        {
            if (version.Envelope == EnvelopeVersion.Soap11)
            {
                writer.WriteStartElement("s", "Fault", "http://schemas.xmlsoap.org/soap/envelope/");
                writer.WriteElementString("faultcode", "s:Server");
                writer.WriteElementString("faultstring", reason);
                writer.WriteEndElement();
                return;
            }

            writer.WriteStartElement("s", "Fault", "http://www.w3.org/2003/05/soap-envelope");
            writer.WriteStartElement("s", "Code", null);
            writer.WriteElementString("s", "Value", null, "s:Receiver");
            writer.WriteEndElement();
            writer.WriteStartElement("s", "Reason", null);
            writer.WriteStartElement("s", "Text", null);
            writer.WriteAttributeString("xml", "lang", null, "en");
            writer.WriteString(reason);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
