/*
 * Application exception that carries service bus error details; both constructors mark it as
 * retryable by default.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class SbApplicationException : ApplicationException
  {
    public SbApplicationException(string message)
      : base(message)
    {
      RetrySupported = true;
      // Only this constructor assigns a new ErrorId, so an instance built with an inner exception
      // keeps a null ErrorId until one is set.
      ErrorId = Guid.NewGuid().ToString();
    }

    public SbApplicationException(string message, Exception inner)
      : base(message, inner)
    {
      RetrySupported = true;
    }

    public bool RetrySupported { get; set; }

    public string ErrorId { get; set; }

    public string ErrorSource { get; set; }

    public string AdditionalDetail { get; set; }
  }
}
