/*
 * Adds a MEF catalog of every DLL in the current application domain's base directory to the
 * supplied aggregate catalog, so parts found there can be composed.
 */
using System;
using System.ComponentModel.Composition.Hosting;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class DefaultDirectoryCatalogFactory : IDirectoryCatalogFactory
  {
    #region IDirectoryCatalogFactory Members

    public void CreateDirectoryCatalog(AggregateCatalog aggregateCatalog)
    {
      var domain = AppDomain.CurrentDomain;
      var baseDirectory = domain.BaseDirectory;
      var catalog = new DirectoryCatalog(baseDirectory, "*.dll");
      aggregateCatalog.Catalogs.Add(catalog);
    }
    #endregion IDirectoryCatalogFactory  Member
  }
}
