namespace DALNOVAN.Integration.Servicebus.Core
{
  /// <summary>
  /// This exception signifies that an thread (sender) is waiting for a sssage response but
  /// the timeout has expired.  This is different than the WCF or RS timeouts because with
  /// those situations the client blocks waiting for a response.  CED and queued senders 
  /// only blocks the time it takes to publish the message, once that is complete the 
  /// sending thread returns.
  /// </summary>
  public class SenderTimeoutException : SbApplicationException
  {
    /// <summary>
    /// Inherits RetrySupported = true and a fresh ErrorId from the base constructor.
    /// </summary>
    public SenderTimeoutException(string message)
      : base(message)
    {
    }
  }
}
