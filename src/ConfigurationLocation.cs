using System.Reflection;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Builds config file paths next to the executing assembly, so config files must sit beside
    /// this library's DLL rather than the host executable.
    /// </summary>
    public static class ConfigurationLocation
    {
        /// <summary>
        /// Cuts at the platform's last directory separator; a path with none gives -1 and Substring
        /// throws.
        /// </summary>
        public static string StripFileNameFromPath(string path)
        {
            return path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
        }

        public static string ConfigFilePath
        {
            get
            {
                var currentExecutingPath = StripFileNameFromPath(Assembly.GetExecutingAssembly().Location);
                // For a location like C:\svc\Core.dll this yields C:\svc\VIMT.Config, and for
                // /svc/Core.dll /svc/VIMT.Config.
                return string.Format(@"{0}{1}VIMT.Config", currentExecutingPath, System.IO.Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Gets the path for the config file keyed off an organization.
        /// </summary>
        /// <param name="organizationName">Name of the organization.</param>
        /// <returns>string that describes the path</returns>
        public static string GetConfigFilePath(string organizationName)
        {
            var currentExecutingPath = StripFileNameFromPath(Assembly.GetExecutingAssembly().Location);

            // Organization "Sales" gives C:\svc\VIMT.Sales.Config for a DLL in C:\svc, and
            // /svc/VIMT.Sales.Config for one in /svc.
            return string.Format(@"{0}{2}VIMT.{1}.Config",currentExecutingPath,  organizationName, System.IO.Path.DirectorySeparatorChar);
        }

        public static string ConfigDefiningAssemblyPath
        {
            get
            {
                return Assembly.GetExecutingAssembly().Location;
            }
        }
    }
}
