/*
 * Runs a network call and retries it at once when it throws, up to ten attempts in all. After each
 * failure it raises OnNetworkError, so subscribers can log the failure or set Cancel to stop
 * further attempts. The synchronous overload and both asynchronous overloads follow the same count
 * and cancel rules. When attempts stop, the last exception is wrapped in
 * NetworkOperationCancelledException.
 */
using System;
using System.Threading.Tasks;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public class NetworkCallManager
  {
    private const int _MaxRetryCount = 10;

    public event EventHandler<NetworkErrorEventArgs> OnNetworkError;

    protected virtual void FireNetworkError(NetworkErrorEventArgs args)
    {
      // Copying the delegate to a local means a handler that unsubscribes between the null check
      // and the call cannot cause a null invocation.
      EventHandler<NetworkErrorEventArgs> error = OnNetworkError;
      if (error != null)
      {
        error(this, args);
      }
    }

    public T Execute<T>(Func<T> task)
    {
      var currentRetryCount = 0;
      Exception exception;
      NetworkErrorEventArgs eventArgs;
      do
      {
        try
        {
          // Retries follow each other with no delay between attempts.
          return task.Invoke();
        }
        catch (Exception ex)
        {
          exception = ex;
        }
        // RetryCount is zero-based: the first failure reports 0 and the tenth reports 9, after
        // which the count reaches 10 and the loop ends.
        eventArgs = new NetworkErrorEventArgs(exception, currentRetryCount);
        FireNetworkError(eventArgs);
        currentRetryCount++;
      } while (!eventArgs.Cancel && currentRetryCount < _MaxRetryCount);

      throw new NetworkOperationCancelledException("Network operation has been cancelled", exception);
    }

    public async Task<T> Execute<T>(Func<Task<T>> task)
    {
      var currentRetryCount = 0;

      do
      {
        Exception exception;
        try
        {
          // Awaiting inside the try means a faulted returned task is caught and retried, as well
          // as an exception thrown while creating it.
          return await task();
        }
        catch (Exception ex)
        {
          exception = ex;
        }
        var eventArgs = new NetworkErrorEventArgs(exception, currentRetryCount);
        FireNetworkError(eventArgs);
        currentRetryCount++;

        // The check runs after the event, so a handler sees every failure, the last one included;
        // the thrown exception always wraps the latest failure.
        if (eventArgs.Cancel || currentRetryCount >= _MaxRetryCount)
          throw new NetworkOperationCancelledException("Network operation has been cancelled",
            exception);
      } while (true);
    }

    public async Task Execute(Func<Task> task)
    {
      var currentRetryCount = 0;

      do
      {
        Exception exception;
        try
        {
          await task();
          return;
        }
        catch (Exception ex)
        {
          exception = ex;
        }
        var eventArgs = new NetworkErrorEventArgs(exception, currentRetryCount);
        FireNetworkError(eventArgs);
        currentRetryCount++;

        if (eventArgs.Cancel || currentRetryCount >= _MaxRetryCount)
          throw new NetworkOperationCancelledException("Network operation has been cancelled",
            exception);
      } while (true);
    }
  }
}
