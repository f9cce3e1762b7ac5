using System;

namespace DALNOVAN.Integration.Servicebus.Core.Helpers
{
  /// <summary>
  /// The ssn passed was not valid
  /// </summary>
  public class InvalidSsnException : Exception
  {
    /// <summary>
    /// Invalid Format Constructor
    /// </summary>
    public InvalidSsnException()
      : base("Invalid or improperly formatted Social Security Number.")
    {

    }

    /// <summary>
    /// InvalidFormat with custom message
    /// </summary>
    /// <param name="message">The message to throw with the exception.</param>
    public InvalidSsnException(string message)
      : base(message)
    {

    }
  }
}
