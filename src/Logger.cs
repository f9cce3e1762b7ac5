/*
 * Lazily creates one shared log4net logger. On first use it configures log4net from the
 * application's configuration file, and double-checked locking on a volatile field runs that setup
 * once under concurrent calls.
 */
using log4net;
using log4net.Config;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class Logger
    {
        static readonly object _Lock = new object();
        private static volatile ILog _Log;

        public static ILog Instance
        {
            get
            {
                if (_Log != null)
                    return _Log;

                lock (_Lock) {

                    if (_Log != null)
                        return _Log;

                    XmlConfigurator.Configure();

                    return _Log = LogManager.GetLogger(typeof(Logger));
                }
            }
        }
    }
}
