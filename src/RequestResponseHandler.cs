using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
  /// <summary>
  /// Base class for concrete handlers.  This implements request response style handling.  Subscribers that need to implement
  /// other styles must specify this when declaring the handler:
  ///   [Service("TestDataSvcRequest", IsRequestResponse = true, IsOneWay = false, DeserializeMessage = false)]
  ///
  /// Properties:
  ///   HandlesRequestResponseMessages is set to true
  ///   HandlesOneWayMessages is set to false;
  ///   Priority is set to 1 with 1 being the highest priority;
  ///   DeserializeRequestMessage is set to true;
  /// </summary>
  public abstract class RequestResponseHandler : IMessageHandler
  {
    /// <summary>
    /// Only request-response messages arrive here; the returned IMessageBase is the reply.
    /// </summary>
    public abstract IMessageBase HandleRequestResponse(object message);


    #region IMessageHandler Members

    public void LogMessageReceipt(object message)
    {
      var msg = message as MessageBase;
      if (msg == null)
      {
        Logger.Instance.Warn(string.Format("{0} recieved a null message", GetType().FullName));
      }
      else
        Logger.Instance.Info(string.Format("Message Id:{0}, Type={2}, Recieved Message: {1}", msg.MessageId, msg.MessageId,
                                           GetType().FullName));
    }

    /// <summary>
    /// Logs the outgoing reply; input that is not a MessageBase is logged as a null send.
    /// </summary>
    public void LogMessageResponse(object message)
    {
      var msg = message as MessageBase;
      if (msg == null)
      {
        Logger.Instance.Warn(string.Format("{0} send a null message", GetType().FullName));
      }
      else
        Logger.Instance.Info(string.Format("Message Id:{0}, Type={2}, Send Message: {1}", msg.MessageId, msg.MessageId,
                                           GetType().FullName));
    }

    /// <summary>
    /// Always throws, since this base class declares it handles only request-response messages.
    /// </summary>
    public void Handle(object message)
    {
      throw new NotSupportedException("this handler does not support request");
    }

    /// <summary>
    /// These flags are not virtual, so a subclass cannot change routing by overriding them.
    /// </summary>
    public bool HandlesRequestResponseMessages
    {
      get { return true; }
    }

    public bool HandlesOneWayMessages
    {
      get { return false; }
    }

    public int Priority
    {
      get { return 1; }
    }

    public bool DeserializeRequestMessage
    {
      get { return true; }
    }

    #endregion
  }
}
