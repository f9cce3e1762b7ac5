/*
 * Adds a MEF catalog of the DLLs in the folder that holds this class's own assembly, so parts
 * found there can be composed.
 */
using System;
using System.ComponentModel.Composition.Hosting;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class WebDirectoryCatalogFactory : IDirectoryCatalogFactory
  {
    #region IDirectoryCatalogFactory Members

    public void CreateDirectoryCatalog(AggregateCatalog aggregateCatalog)
    {
      try
      {
        string path = GetType().Assembly.Location;
        // Cutting at the last separator drops the file name and leaves the directory. Any failure
        // here, such as a Location with no separator, is swallowed and leaves the aggregate
        // catalog unchanged.
        path = path.Substring(0, path.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
        var catalog = new DirectoryCatalog(path, "*.dll");
        aggregateCatalog.Catalogs.Add(catalog);
      }
      catch (Exception)
      {
      }
    }

    #endregion IDirectoryCatalogFactory  Member
  }
}
