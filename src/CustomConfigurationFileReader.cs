/*
 * Reads one section from a named config file instead of the application's own. It loads the
 * assembly that defines the section types, opens the file as a mapped exe configuration and
 * converts the section with GetAs.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class CustomConfigurationFileReader
    {
        private Assembly _ConfigurationDefiningAssembly;

        /// <summary>
        /// Answers every assembly lookup that the runtime cannot satisfy with the loaded defining
        /// assembly, whatever name is asked for.
        /// </summary>
        protected Assembly ConfigResolveEventHandler(object sender, ResolveEventArgs args)
        {
            return _ConfigurationDefiningAssembly;
        }

        public T GetCustomConfig<T>(string configDefiningAssemblyPath, string configFilePath, string sectionName) where T : IConfigurationSectionHandler
        {

            // The hook must be in place before the section is read, because resolving the handler
            // type can trigger assembly resolution.
            AppDomain.CurrentDomain.AssemblyResolve += ConfigResolveEventHandler;
            try
            {
                _ConfigurationDefiningAssembly = Assembly.LoadFrom(configDefiningAssemblyPath);

                var configurationFilemap = new ExeConfigurationFileMap { ExeConfigFilename = configFilePath };
                var configurationFile = ConfigurationManager.OpenMappedExeConfiguration(
                    configurationFilemap, ConfigurationUserLevel.None);

                var configSection = configurationFile.GetSection(sectionName);
                var configuration = configSection.GetAs<T>();

                return configuration;
            }
            finally
            {
                // Removing the hook in finally keeps it from answering lookups after this call,
                // even when reading fails.
                AppDomain.CurrentDomain.AssemblyResolve -= ConfigResolveEventHandler;
            }
        }
    }
}
