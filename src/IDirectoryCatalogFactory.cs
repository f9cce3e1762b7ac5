/*
 * Contract for filling a caller-supplied MEF AggregateCatalog with catalogs, returning nothing.
 */
using System.ComponentModel.Composition.Hosting;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public interface IDirectoryCatalogFactory
    {
       void CreateDirectoryCatalog(AggregateCatalog aggregateCatalog);
    }     
}
