/*
 * Holds the list of sender settings and loads it from the application configuration section named
 * ServicebusSenderConfiguration.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class ServicebusSenderConfiguration
    {
        readonly List<SenderConfiguration> _Senders = new List<SenderConfiguration>();

        public List<SenderConfiguration> Senders
        {
            get { return _Senders; }
        }

        public SenderConfiguration GetSenderConfigurationByName(string name)
        {
            // The match is case-sensitive and ordinal. With duplicate names the first entry wins,
            // and no match returns null.
            return
                Senders.FirstOrDefault(client => string.Equals(client.Name, name));
        }

        public static ServicebusSenderConfiguration Current
        {
            get
            {
                // The section is read on every access, not cached. A missing section, or one of
                // another type, yields null, and that null is still returned after the warning, so
                // callers must check it.
                var config = ConfigurationManager.GetSection("ServicebusSenderConfiguration") as ServicebusSenderConfiguration;

                if (config == null)
                {
                    Logger.Instance.Warn("The servicebus sender configuration section has not been specified");
                }

                return config;
            }
        }
    }
}
