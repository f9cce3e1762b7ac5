/*
 * Checks that the library finds its files beside its own assembly: core settings in VIMT.Config,
 * one VIMT.<name>.Config file per organization, and a MEF DirectoryCatalog over that folder.
 */
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class ConfigurationLocationTests
    {
        private static readonly string LibraryFolder = Path.GetDirectoryName(typeof(CoreConfiguration).Assembly.Location);

        [Fact]
        public void CoreConfigurationIsReadFromVimtConfigBesideTheLibrary()
        {
            Assert.Equal("http://127.0.0.1:58611/Servicebus.svc", CoreConfiguration.Current.ServicebusUrl);
            // Building and disposing the proxy only shows that it can be created from that
            // configuration without throwing.
            using (new ServicebusWcfProxy())
            {
            }
        }

        [Fact]
        public void OrganizationConfigFileIsInTheLibraryFolder()
        {
            // The organization name goes between the dots: "Sales" gives VIMT.Sales.Config.
            Assert.Equal(Path.Combine(LibraryFolder, "VIMT.Sales.Config"), ConfigurationLocation.GetConfigFilePath("Sales"));
        }

        [Fact]
        public void WebDirectoryCatalogAddsTheLibraryFolder()
        {
            var aggregateCatalog = new AggregateCatalog();

            new WebDirectoryCatalogFactory().CreateDirectoryCatalog(aggregateCatalog);

            // The factory is expected to add exactly one catalog.
            var catalog = Assert.IsType<DirectoryCatalog>(Assert.Single(aggregateCatalog.Catalogs));
            Assert.Equal(LibraryFolder, catalog.FullPath);
        }
    }
}
