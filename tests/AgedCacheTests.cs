/*
 * Checks that the cache returns one object for a key until the entry ages out, and then builds a
 * fresh one through CreateCachedObject.
 */
using System.Threading;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class AgedCacheTests
    {
        private class ObjectCache : AgedCache<string, object>
        {
            protected override object CreateCachedObject(string key)
            {
                return new object();
            }
        }

        [Fact]
        public void EntryIsRebuiltOnceOlderThanCacheRefreshSeconds()
        {
            using (var cache = new ObjectCache())
            {
                var first = cache.GetAgedCacheObject("key");
                Assert.Same(first, cache.GetAgedCacheObject("key"));

                // The 1.2 seconds must exceed the refresh age in the test configuration, or the
                // third call still returns first.
                Thread.Sleep(1200);

                Assert.NotSame(first, cache.GetAgedCacheObject("key"));
            }
        }
    }
}
