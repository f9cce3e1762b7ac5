/*
 * Carries one failed network attempt to OnNetworkError handlers. The exception and zero-based
 * retry count are fixed at construction, and Cancel is the only writable value, which the caller
 * reads back to decide whether to stop.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class NetworkErrorEventArgs
  {
    private int _RetryCount;

    private Exception _Exception;

    private bool _Cancel;

    public NetworkErrorEventArgs(Exception exception, int retryCount)
    {
      Exception = exception;
      RetryCount = retryCount;
    }

    public Exception Exception
    {
      get { return _Exception; }
      private set { _Exception = value; }
    }

    public int RetryCount
    {
      get { return _RetryCount; }
      private set { _RetryCount = value; }
    }

    public bool Cancel
    {
      set { _Cancel = value; }
      get { return _Cancel; }
    }
  }
}
