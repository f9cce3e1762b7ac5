/*
 * Chooses the handler for a message type in three tiers: an override entry in
 * ServicebusReceiverConfiguration, then a MEF export with matching metadata, then the configured
 * default. MefProvider builds one MEF catalog per process, and each MessageHandlerProvider
 * composes a container over it to fill MessageHandlers. Handlers named in configuration are
 * created by reflection from their type names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class MefProvider
    {
        private static readonly object _Lock = new object();
        /// <summary>
        /// A static field, so the catalog is shared by every MefProvider subclass and instance.
        /// </summary>
        private static volatile AggregateCatalog _AggregateCatalog;

        /// <summary>
        /// Starts with the assembly of the object passed in, then lets the two factories add their
        /// catalogs to the same aggregate.
        /// </summary>
        static AggregateCatalog GetAggregateCatalog(object baseObject)
        {
            var ac = new AggregateCatalog();
            ac.Catalogs.Add(new AssemblyCatalog(baseObject.GetType().Assembly));
            var ccs = new WebDirectoryCatalogFactory();
            ccs.CreateDirectoryCatalog(ac);
            var cds = new DefaultDirectoryCatalogFactory();
            cds.CreateDirectoryCatalog(ac);
            return ac;
        }

        public AggregateCatalog AggregateCatalog
        {
            get
            {
                if (_AggregateCatalog != null) {
                    return _AggregateCatalog;
                }
                lock (_Lock) {
                    if (_AggregateCatalog == null)
                    {
                        // The instance passed here is the first caller, so its runtime type
                        // decides which assembly the shared catalog holds for all later callers.
                        return _AggregateCatalog = GetAggregateCatalog(this);
                    }
                }
                return _AggregateCatalog;
            }
        }
    }

    public class MessageHandlerProvider : MefProvider 
    {

        [ImportMany]
        public IEnumerable<Lazy<IMessageHandler, IMessageTypeMetadata>>
          MessageHandlers {get;set;}

        /// <summary>
        /// Composition fills MessageHandlers from the shared catalog. A container is built per
        /// instance, and GetMefMessageHandler creates an instance on each lookup.
        /// </summary>
        protected MessageHandlerProvider()
        {
            var container = new CompositionContainer(AggregateCatalog);
            container.ComposeParts(this);
        }

        private static IMessageHandler CreateHandler(string typeName) 
        {
            // For types outside this assembly and mscorlib, the name must be assembly-qualified,
            // or the lookup finds nothing and the exception below is thrown.
            var type = Type.GetType(typeName);
            if (type == null)
            {
                throw new SbApplicationException(string.Format("The handler type {0} is incorrect or can not be created", typeName ))
                {
                    RetrySupported = false
                };
            }

            // Needs a public parameterless constructor. A type that is not an IMessageHandler
            // gives null here.
            var handler = Activator.CreateInstance(type) as IMessageHandler;
            return handler;
        }
        public void LogHandlersLoaded()
        {
            Logger.Instance.Info("Checking which handlers have been loaded from MEF");
            if (MessageHandlers != null)
            {
                foreach (var messageHandler in MessageHandlers)
                {
                    Logger.Instance.Info(string.Format("Message Type={0} - Handler={1}",messageHandler.Metadata.MessageType, messageHandler.GetType().FullName));
                }
            }
            Logger.Instance.Info("The above handlers have been loaded");
        }

        public static IMessageHandler GetMessageHandler(string messageType)
        {
            Logger.Instance.Debug(string.Format("Looking for handler for message type={0}", messageType));
            // We need a 'stickier' process for determining a handler, 
            // in the event neither MEF nor the old process work out
            // we simply return the Default message handler
            var overRideHandler = GetOverrideMessageHandlerFromConfig(messageType);
            if (overRideHandler != null)
            {
                Logger.Instance.Debug(string.Format("Message type={0} is handled by {1} from override configuration", messageType, overRideHandler.GetType().FullName));
                return overRideHandler;
            }
            var messageHandler = GetMefMessageHandler(messageType);
            if (messageHandler != null)
            {
                Logger.Instance.Debug(string.Format("Message type={0} is handled by {1} from MEF", messageType, messageHandler.GetType().FullName));
                return messageHandler;
            }

            Logger.Instance.Debug(string.Format("Message type={0} is handled by the default handler", messageType));
            return GetDefaultMessageHandler();
        }

        // ReSharper disable MemberCanBePrivate.Global
        public static IMessageHandler GetOverrideMessageHandlerFromConfig(string messageType)
        {
            // Current is null when the section is absent, and then no override applies.
            if (ServicebusReceiverConfiguration.Current == null)
            {
                return null;
            }

            var handlerConfig = ServicebusReceiverConfiguration.Current.GetMessageHandlerByMessageType(messageType);
            return handlerConfig == null ? null : CreateHandler(handlerConfig.FullClassName);
        }

        public static IMessageHandler GetMefMessageHandler(string messageType)
        {
            var mc = new MessageHandlerProvider();
                
            // Because LINQ is lazy, only the first match's Value is evaluated, so only that
            // handler is created, and catalog order decides among duplicates.
            var messageHandler = mc.MessageHandlers
                .Where(handler => handler.Metadata.MessageType == messageType)
                .Select(handler => handler.Value)
                .FirstOrDefault();

            return messageHandler;
        }

        public static IMessageHandler GetDefaultMessageHandler()
        {
            // With no receiver section, this returns null, so GetMessageHandler can also return
            // null.
            if (ServicebusReceiverConfiguration.Current == null)
            {
                return null;
            }

            var handlerConfig = ServicebusReceiverConfiguration.Current.DefaultMessageHandler;
            return CreateHandler(handlerConfig.FullClassName);
        }
    }
}
