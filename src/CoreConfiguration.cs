/*
 * Exposes core settings read from the CoreConfiguration section of VIMT.Config, the file beside
 * the executing assembly. Deriving from ObjectConfigHandler lets the section's declared handler be
 * this type, which deserializes the section XML.
 */
using System;
using System.Configuration;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [Serializable]
    public class CoreConfiguration : ObjectConfigHandler
    {
        public static CoreConfiguration Current
        {
            get
            {
                // Each access builds a new reader and opens the file again, so nothing is cached.
                var configFileReader = new CustomConfigurationFileReader();
                var coreConfiguration = configFileReader.GetCustomConfig<CoreConfiguration>(
                    ConfigurationLocation.ConfigDefiningAssemblyPath,
                    ConfigurationLocation.ConfigFilePath,
                    "CoreConfiguration");
                if (coreConfiguration == null) throw new Exception("The Northwind Security configuration section has not been specified");
                return coreConfiguration;
            }
        }

        public string ServicebusUrl { get; set; }
        public string ImsDevUser { get; set; }
        public string ImsDevPassword { get; set; }
        public string ImsDevDomain { get; set; }
        public string ImsOrg { get; set; }
        public string ImsServerAddress { get; set; }
    }
}
