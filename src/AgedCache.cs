/*
 * A lazily refreshed cache keyed by TKey. GetAgedCacheObject reads an entry under a one-slot
 * semaphore. When the key is missing or the entry is older than RefreshSeconds, RefreshCache
 * builds a new value through the overridable CreateCachedObject and stores it with the current
 * time. The non-generic base owns the semaphore and the interval read from application settings,
 * and the generic subclass owns the dictionary. Dispose releases the semaphore, so no lookup may
 * run after it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Timers;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public class AgedCache:IDisposable
    {
        protected static readonly object _Lock = new object();
        /// <summary>
        /// A semaphore with one slot and a maximum of one, so it acts as a per-instance mutex
        /// around every dictionary read and write in the subclass.
        /// </summary>
        protected Semaphore _Semaphore;

        public AgedCache()
        {
            _Semaphore = new Semaphore(1, 1);
            var timerInterval = RefreshSeconds * 1000;
            // The timer is never started or stored, so the elapsed handler does not fire and
            // expiry happens only on read. The timer rejects a zero or negative interval, so a
            // setting of zero or less, which expires every entry on read, builds none.
            if (timerInterval > 0)
            {
                var timer = new System.Timers.Timer(timerInterval);
                timer.Elapsed += CacheTimerElapsed;
            }
        }

        public void Dispose()
        {
            if(_Semaphore != null) {
                _Semaphore.Dispose();
            }
        }

        protected virtual void CacheTimerElapsed(object sender, ElapsedEventArgs args)
        {
            
        }

        /// <summary>
        /// Reads the setting on every call, so a changed value applies to the next check. A
        /// missing, empty or non-numeric value gives 600, and "30" gives 30.
        /// </summary>
        public static int RefreshSeconds
        {
            get
            {
                var refeshConfig = ConfigurationManager.AppSettings["CacheRefreshSeconds"];
                if (string.IsNullOrEmpty(refeshConfig))
                {
                    return 600; //default is 10 minutes
                }

                int result;
                if (!int.TryParse(refeshConfig, out result))
                {
                    return 600; //default is 10 minutes
                }
                return result;
            }
        }
    }

 
    public class AgedCache<TKey, TCachedObject> : AgedCache where TCachedObject : class
    {
        /// <summary>
        /// Each entry pairs a value with its creation time. It is read and written only through
        /// GetAgedCachedWrapper and ReplaceCachedObject.
        /// </summary>
        private readonly Dictionary<TKey, AgedCacheWrapper<TCachedObject>> _Cache = new Dictionary<TKey, AgedCacheWrapper<TCachedObject>>(); 

        /// <summary>
        /// Creation runs outside the semaphore, so two callers may both build a value for the same
        /// key, and the later ReplaceCachedObject wins.
        /// </summary>
        private void RefreshCache(TKey key)
        {
            var agedCacheWrapper = GetAgedCachedWrapper(key);
            TCachedObject cachedObject;

            if (agedCacheWrapper == null)
            {
                cachedObject = CreateCachedObject(key);
                Logger.Instance.Debug("Creating cached object");
                agedCacheWrapper = new AgedCacheWrapper<TCachedObject>
                {
                    CachedObject = cachedObject,
                    CreatedAt = DateTime.Now
                };
                ReplaceCachedObject(key, agedCacheWrapper);
                return;
            }

            // The comparison is strict: with 600 seconds, an entry 600.0 seconds old is kept and
            // one 600.5 seconds old is rebuilt.
            if (!agedCacheWrapper.IsExpired(RefreshSeconds))
            {
                return;
            }

            Logger.Instance.Debug("Refreshing cached object");
            agedCacheWrapper = new AgedCacheWrapper<TCachedObject>();

            cachedObject = CreateCachedObject(key);
            agedCacheWrapper.CachedObject = cachedObject;
            agedCacheWrapper.CreatedAt = DateTime.Now;
            ReplaceCachedObject(key, agedCacheWrapper);
        }

        private void ReplaceCachedObject(TKey key, AgedCacheWrapper<TCachedObject> agedCacheWrapper)
        {
            try
            {
                _Semaphore.WaitOne();
                // Dictionary.Add throws on an existing key, so the old entry is removed first,
                // which makes this an overwrite.
                if (_Cache.ContainsKey(key))
                {
                    _Cache.Remove(key);
                }
                _Cache.Add(key, agedCacheWrapper);
            }
            finally
            {
                _Semaphore.Release();
            }
        }

        private AgedCacheWrapper<TCachedObject> GetAgedCachedWrapper(TKey key)
        {
            try
            {
                _Semaphore.WaitOne();
                // A missing key yields null, which callers treat as "build it".
                return _Cache.ContainsKey(key) ? _Cache[key] : null;
            }
            finally
            {
                _Semaphore.Release();
            }
        }

        protected override void CacheTimerElapsed(object sender, ElapsedEventArgs args)
        {
            if (_Cache == null)
            {
                return;
            }
            foreach (var agedCacheWrapper in _Cache.Where(agedCacheWrapper => agedCacheWrapper.Value.IsExpired(RefreshSeconds)))
            {
                RefreshCache(agedCacheWrapper.Key);
            }
        }

        /// <summary>
        /// Returns null unless overridden, so a subclass must supply the real value or every lookup
        /// returns null.
        /// </summary>
        protected virtual TCachedObject CreateCachedObject(TKey key)
        {
            return default(TCachedObject);
        }

        public TCachedObject GetAgedCacheObject(TKey key)
        {
            var agedCacheWrapper = GetAgedCachedWrapper(key);
            if (agedCacheWrapper == null || agedCacheWrapper.Age.TotalSeconds > RefreshSeconds)
            {
                RefreshCache(key);
                // The entry is read again because RefreshCache returns nothing and stores its
                // result in the dictionary.
                agedCacheWrapper = GetAgedCachedWrapper(key);
            }

            return agedCacheWrapper.CachedObject;
        }
    }

    public class AgedCacheWrapper<T>
    {
        public T CachedObject { get; set; }
        public DateTime CreatedAt { get; set; }

        public bool IsExpired(int age)
        {
            // For example, if CreatedAt is 10:00:00 and now is 10:10:01, Age is 601 seconds, which
            // is greater than 600, so the entry is expired.
            return Age.TotalSeconds > age;
        }

        public TimeSpan Age
        {
            get
            {
                // Uses local time, so a clock change or a daylight-saving shift moves every
                // entry's age.
                return DateTime.Now - CreatedAt;
            }
        }
    }
}
