/*
 * Converts between WCF Message and XmlDocument by round-tripping through an in-memory stream. The
 * XML is written with an XmlWriter, the stream is rewound, then it is loaded into a document or
 * read back as a message.
 */
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public static class WcfExtensions
    {
        public static XmlDocument ToXmlDocument(this Message message)
        {
            XmlDocument xmlDocument = new XmlDocument();

            MemoryStream memStreamReply = new MemoryStream();
            XmlWriter xmlWriterReply = XmlWriter.Create(memStreamReply);

            message.WriteMessage(xmlWriterReply);
            xmlWriterReply.Flush();

            // Rewinding is required; without it Load would start at the end of the stream and find
            // no root element.
            memStreamReply.Position = 0;
            xmlDocument.Load(memStreamReply);

            return xmlDocument;
        }
        
        public static Message ToMessage(this XmlDocument xmlDocument, MessageVersion messageVersion)
        {
            MemoryStream ms = new MemoryStream();
            var xw = XmlWriter.Create(ms);
            xmlDocument.WriteTo(xw);
            xw.Flush();
            ms.Position = 0;

            var reader = XmlReader.Create(ms);

            // The message reads lazily from the reader over the same memory stream. Header size is
            // capped at int.MaxValue.
            Message msg = Message.CreateMessage(reader, int.MaxValue, messageVersion); 

            return msg;
        }
    }
}
