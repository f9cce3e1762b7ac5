/*
 * Checks that SoapLog.Current records a logged WCF message under a header comment naming its
 * direction and target URI, with the XML indented. It also checks that the caller's message stays
 * readable after logging, that WriteToFile saves exactly the log text and that ClearLog empties
 * it. A second test round-trips a message through ToXmlDocument and ToMessage.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class SoapLogTests
    {
        [Fact]
        public void LoggedMessageIsWrittenIndentedAndStaysReadable()
        {
            // The log is a shared instance, so it is cleared first to hold only this test's entry.
            var log = SoapLog.Current;
            log.ClearLog();
            var message = Message.CreateMessage(MessageVersion.Soap11, "urn:test", "hello body");

            // A WCF message body can be read only once, so passing by ref lets LogMessage hand
            // back a message the caller can still read.
            log.LogMessage(LogMessageType.Response, new Uri("http://127.0.0.1/bus"), ref message);

            Assert.Contains("<!-- [RESPONSE] Target URI - http://127.0.0.1/bus -->", log.Log);
            // The body element on a new line after two spaces shows the logged XML is indented.
            Assert.Contains(Environment.NewLine + "  <s:Body>", log.Log);
            Assert.Equal("hello body", message.GetBody<string>());

            var file = Path.GetTempFileName();
            log.WriteToFile(file);
            Assert.Equal(log.Log, File.ReadAllText(file));
            File.Delete(file);

            log.ClearLog();
            Assert.Equal("", log.Log);
        }

        [Fact]
        public void XmlDocumentTurnsBackIntoTheSameMessage()
        {
            var message = Message.CreateMessage(MessageVersion.Soap12WSAddressing10, "urn:test", "round trip");

            var copy = message.ToXmlDocument().ToMessage(MessageVersion.Soap12WSAddressing10);

            Assert.Equal("round trip", copy.GetBody<string>());
        }
    }
}
