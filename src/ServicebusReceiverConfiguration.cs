/*
 * Holds receiver settings: listener entries, mappings from message type to handler, and the name
 * of the default message type. Current reads the section from the application's own configuration
 * on each access, and yields null when the section is absent or built as another type.
 * DefaultMessageHandler looks up the default type in the same mapping list, so the default must
 * also appear among MessageHandlers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [Serializable]
    public class ServicebusReceiverConfiguration 
    {
        /// <summary>
        /// The lists have only getters. XmlSerializer fills such lists by adding items to the
        /// existing instances.
        /// </summary>
        private readonly List<MessageHandlerConfiguration> _MessageHandlers = new List<MessageHandlerConfiguration>();
        private readonly List<ListenerConfiguration> _Listeners = new List<ListenerConfiguration>();

        public ListenerConfiguration GetListenerConfigrautionByname(string name)
        {
            // The comparison is ordinal and case-sensitive, and the first match wins, so "orders"
            // does not find "Orders".
            return Listeners.FirstOrDefault(listener => string.Equals(listener.Name, name));
        }

        public MessageHandlerConfiguration GetMessageHandlerByMessageType(string messageType)
        {
            return MessageHandlers.FirstOrDefault(messageHandler => string.Equals(messageHandler.MessageType, messageType));
        }

        public static ServicebusReceiverConfiguration Current
        {
            get
            {
                var config = ConfigurationManager.GetSection("ServicebusReceiverConfiguration");
                var configuration = config as ServicebusReceiverConfiguration;
                return configuration;
            }
        }

        public int DefaultMaxRetries { get; set; }
        public string DefaultMessageType { get; set; }
        public List<MessageHandlerConfiguration> MessageHandlers
        {
            get
            {
                return _MessageHandlers;
            }
        }

        public List<ListenerConfiguration> Listeners
        {
            get
            {
                return _Listeners;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this computed value out of serialization.
        /// </summary>
        [XmlIgnore]
        public MessageHandlerConfiguration DefaultMessageHandler
        {
            get
            { 
                var messageHandler =  GetMessageHandlerByMessageType(DefaultMessageType);
                return messageHandler;
            }
        }

    }
}
