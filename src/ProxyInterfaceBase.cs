/*
 * Serves as the base for typed WCF client proxies that own one ChannelFactory<T> and lazily create
 * a single channel from it. The factory is built in the constructor, either from the abstract
 * binding and address hooks or from the given configuration name, address or binding. InnerChannel
 * runs the ConfigureChannelFactory hook once, replaces a faulted channel, and creates a channel on
 * first use, all under one lock. Dispose closes the channel, falling back to Abort, and then
 * aborts the factory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public abstract class ProxyInterfaceBase<T> : IDisposable
    {
        protected abstract Binding GetBinding();
        protected abstract EndpointAddress GetEndpointAddress();
        
        readonly object _ChannelLock = new object();
        const bool _RecreateOnFault = true;
        private bool _RetryAfterException = true;
    
        protected ProxyInterfaceBase()
        {
            // GetBinding and GetEndpointAddress are called here, during base construction, before
            // any derived constructor body runs. Overrides must therefore not rely on fields that
            // a derived constructor body assigns.
            InitChannel();
        }

        protected ProxyInterfaceBase(string endpointConfigurationName)
        {
            lock (_ChannelLock)
            {
                _InnerChannelFactory = new ChannelFactory<T>(endpointConfigurationName);
            }
        }

        protected ProxyInterfaceBase(string endpointConfigurationName, string remoteAddress)
        {
            lock (_ChannelLock)
            {
                _InnerChannelFactory = new ChannelFactory<T>(endpointConfigurationName, new EndpointAddress(remoteAddress));
            }
        }

        protected ProxyInterfaceBase(Binding binding, EndpointAddress remoteAddress)
        {
            lock (_ChannelLock)
            {
                _InnerChannelFactory = new ChannelFactory<T>(binding, remoteAddress);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                InnerChannelFactory.Abort();
            }
        }

        ~ProxyInterfaceBase()
        {
            // The finalizer passes false, so it releases nothing; the channel and factory are
            // closed only through an explicit Dispose.
            Dispose(false);
        }

        bool RecreateOnFault
        {
            get
            {
                return _RecreateOnFault;
            }
        }

        ChannelFactory<T> _InnerChannelFactory;
        T _InnerChannel;
        bool _HasConfiguredChannelFactory;
        NetworkCallManager _NetworkCallManager;

        void InitChannel()
        {
            lock (_ChannelLock)
            {
                _InnerChannelFactory = new ChannelFactory<T>(GetBinding(), GetEndpointAddress());
            }
        }

        protected T InnerChannel
        {
            get
            {
                lock (_ChannelLock)
                {
                    if (!_HasConfiguredChannelFactory)
                    {
                        try
                        {
                            ConfigureChannelFactory();
                        }
                        finally
                        {
                            // The flag is set in finally, so a ConfigureChannelFactory that throws
                            // is not retried on the next access, while its exception still
                            // propagates to the caller.
                            _HasConfiguredChannelFactory = true;
                        }
                    }
                    if (!Equals(_InnerChannel, default(T)))
                    {
                        // The faulted channel is aborted, and a new one is created from the same
                        // factory.
                        if ((ChannelObject != null) && (ChannelObject.State == CommunicationState.Faulted) && RecreateOnFault)
                        {
                            ChannelObject.Abort();
                            _InnerChannel = default(T);
                        }
                    }
                    // A default channel reaches this point both on the first access and right
                    // after a faulted channel was aborted above.
                    if (Equals(_InnerChannel, default(T)))
                    {
                        _InnerChannel = InnerChannelFactory.CreateChannel();
                    }
                    return _InnerChannel;
                }
            }
        }

        /// <summary>
        /// Subclasses use this hook to adjust the factory before the first channel is created. It
        /// runs at most once, from InnerChannel.
        /// </summary>
        protected virtual void ConfigureChannelFactory()
        {
        }

        protected ChannelFactory<T> InnerChannelFactory
        {
            get { return _InnerChannelFactory; }
        }

        /// <summary>
        /// This is null until the first InnerChannel access, after Close, or whenever the channel
        /// object does not implement ICommunicationObject.
        /// </summary>
        protected ICommunicationObject ChannelObject
        {
            get { return _InnerChannel as ICommunicationObject; }
        }

        protected IChannel Channel
        {
            get { return _InnerChannel as IChannel; }
        }

        protected NetworkCallManager NetworkCallManager
        {
            get
            {
                // The manager is created on first access, and the error handler is subscribed once
                // per proxy instance.
                if (_NetworkCallManager == null)
                {
                    _NetworkCallManager = new NetworkCallManager();
                    _NetworkCallManager.OnNetworkError += _NetworkCallManager_OnNetworkError;
                }
                return _NetworkCallManager;
            }
        }

        protected void _NetworkCallManager_OnNetworkError(object sender, NetworkErrorEventArgs e)
        {
            // Only FaultException, including its generic subclasses, is rethrown from the handler;
            // any other exception returns from the handler without effect.
            var ex = e.Exception as FaultException;
            if (ex != null)
            {
                throw ex;
            }
        }

        public bool RetryAfterException
        {
            get { return _RetryAfterException; }
            set { _RetryAfterException = value; }
        }

        void Close()
        {
            // A Created channel is closed too; a Faulted one makes Close throw and is aborted.
            if (ChannelObject == null)
            {
                return;
            }
            try
            {
                ChannelObject.Close();
            }
            catch (Exception)
            {
                // Abort failures are swallowed so that Close always finishes and the factory abort
                // in Dispose still runs.
                try
                {
                    ChannelObject.Abort();
                }
                catch {}
            }
            // Resetting the field lets a later InnerChannel access create a fresh channel.
            _InnerChannel = default(T);
        }
    }
}
