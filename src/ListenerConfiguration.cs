/*
 * Serializable settings for one listener, found by Name. ThreadCount is zero when unset.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
    [Serializable]
    public class ListenerConfiguration
    {
        public string Name { get; set; }
        public string ServicebusConnectionParmsName { get; set; }
        public string MessagingEntity { get; set; }
        public int ThreadCount { get; set; }
    }
}
