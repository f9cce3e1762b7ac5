using System;
using System.Threading;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// Runs plug-in work on a background thread of its own.
    /// </summary>
    public static class PluginThread
    {
        /// <summary>
        /// An exception from the action is logged on that thread, so it never reaches the caller
        /// and cannot end the host process.
        /// </summary>
        public static Thread Exec(Action action)
        {
            var thread = new Thread(() =>
                                    {
                                        try
                                        {
                                            action();
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Instance.Error("The plug-in thread failed", ex);
                                        }
                                    })
                         {
                             IsBackground = true
                         };
            thread.Start();
            return thread;
        }
    }
}
