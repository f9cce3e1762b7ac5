/*
 * Process-wide singleton that gathers pretty-printed SOAP messages into one static text buffer. A
 * single static lock guards singleton creation, the buffer and the Active flag. LogMessage appends
 * a comment header with direction and target URI, then the formatted envelope. It then replaces
 * the caller's Message with a fresh copy, because reading a WCF Message consumes it. The Active
 * flag is only stored here; LogMessage appends whatever its value.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class SoapLog
    {
        /// <summary>
        /// One lock serves both the lazy creation in Current and every read or write of _Log and
        /// _Active.
        /// </summary>
        private static readonly object _Lock = new object();
        /// <summary>
        /// Volatile so the unlocked first check in Current sees a fully constructed instance
        /// published by another thread.
        /// </summary>
        private static volatile SoapLog _Current;
        private static readonly StringBuilder _Log = new StringBuilder();

        private bool _Active;

        private static void AppendBody(ref Message request, StringBuilder sb)
        {
            // Buffering reads the original message, which can be consumed only once; the buffer
            // allows one copy for logging and another for the caller. The buffer size is capped at
            // int.MaxValue.
            var buffer = request.CreateBufferedCopy(int.MaxValue);
            var msg = buffer.CreateMessage();
            var xmlDocument = msg.ToXmlDocument();
            var xmlFormatted = GetFormattedXml(xmlDocument);

            sb.Append(xmlFormatted);
            sb.AppendLine("");
            // Since there is no way to know what the
            // caller will do with the message we return a regenerated version
            // so it can't cause any problems we haven't accounted for.
            request = buffer.CreateMessage();
        }

        public static string GetFormattedXml(XmlDocument xmlDocument)
        {
            using (var sw = new StringWriter())
            {
                using (var xw = XmlWriter.Create(sw))
                {
                    xmlDocument.WriteTo(xw);
                    xw.Flush();

                    // Re-parsing with XElement and calling ToString indents the output; for
                    // example "<a><b/></a>" comes back with b on its own indented line.
                    return XElement.Parse(sw.GetStringBuilder().ToString()).ToString();
                }
            }
        }

        private static void AppendHeader(LogMessageType logMessageType, Uri uri, StringBuilder sb)
        {
            sb.AppendLine();
            var message = logMessageType == LogMessageType.Request ? "REQUEST" : "RESPONSE";
            var targetURI = uri != null ? uri.OriginalString : "";
            sb.AppendLine(string.Format("<!-- [{0}] Target URI - {1} -->", message, targetURI));
        }

        public static SoapLog Current
        {
            get
            {
                // Fast path without locking once the instance exists; the second check inside the
                // lock stops two threads from each creating one.
                if (_Current != null)
                    return _Current;

                lock (_Lock)
                {
                    if (_Current == null)
                    {
                        _Current = new SoapLog();
                    }
                }

                return _Current;
            }
        
        }

        public void LogMessage(LogMessageType logMessageType, Uri uri, ref Message request)
        {
            // The lock is held across formatting too, so concurrent calls never interleave one
            // entry's header and body.
            lock (_Lock)
            {
                AppendHeader(logMessageType, uri, _Log);
                AppendBody(ref request, _Log);
            }            
        }

        public void ClearLog()
        {
            lock (_Lock)
            {
                _Log.Clear(); 
            }            
        }

        public void WriteToFile(string fileName)
        {
            lock (_Lock)
            {
                try
                {
                    // Any exception from writing is swallowed, so a bad path leaves no file and
                    // raises no error.
                    File.WriteAllText(fileName, _Log.ToString());
                }
                catch
                {
                    
                }
                
            }
            
        }

        public bool Active
        {
            get
            {
                lock (_Lock)
                {
                    return _Active;
                } 

            }
            set
            {
                lock (_Lock)
                {
                    _Active = value;
                }
            }
        }

        public string Log
        {
            get
            {
                lock (_Lock)
                {
                    // Returns a snapshot string, so later appends or clears do not change a value
                    // already read.
                    return _Log.ToString();
                } 
            }
        }

    }
}
