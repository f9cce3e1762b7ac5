using System;
using System.Collections.Generic;

namespace DALNOVAN.Integration.Servicebus.Core
{
    /// <summary>
    /// One step in a chain of message filters. Stop and Exceptions tell the chain how this step
    /// went.
    /// </summary>
    public interface IFilter<in T>
    {
        void Execute(T msg);

        /// <summary>
        /// Perfomance monitoring
        /// </summary>
        TimeSpan ElapsedTime { get; set; }

        /// <summary>
        /// Controls flow of message down the chain
        /// </summary>
        bool Stop { get; set; }

        IList<Exception> Exceptions
        {
            get;
        }
    }
}
