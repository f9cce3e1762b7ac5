/*
 * Exception signalling that a network call was abandoned once retries stopped, with the four
 * standard exception constructors; the inner-exception form carries the last failure.
 */
using System;
using System.Runtime.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
  /// <summary>
  /// Thrown when a network call has been cancelled.
  /// </summary>
  public class NetworkOperationCancelledException : Exception
  {
    public NetworkOperationCancelledException()
    {
    }

    public NetworkOperationCancelledException(string message)
      : base(message)
    {
    }

    public NetworkOperationCancelledException(string message, Exception innerException)
      : base(message, innerException)
    {
    }

    /// <summary>
    /// Used by the runtime when it deserializes the exception.
    /// </summary>
    protected NetworkOperationCancelledException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
    }
  }
}
