using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
  /// <summary>
  /// Base class for concrete handlers.  This implements one way GET style handling.  Subscribers that need to implement
  /// request response or one way POST style methods must specify this when declaring the handler:
  ///   [Service("DataExtractRequest", IsRequestResponse = true, IsOneWay = false, DeserializeMessage=false)]
  ///
  /// Properties:
  ///   HandlesRequestResponseMessages is set to false;
  ///   HandlesOneWayMessages is set to true;
  ///   Priority is set to 1 with 1 being the highest priority;
  ///   DeserializeRequestMessage is set to true;
  /// </summary>
  public abstract class RequestHandler : IMessageHandler
  {
    /// <summary>
    /// Only one-way messages arrive here; HandleRequestResponse always throws
    /// NotSupportedException.
    /// </summary>
    public abstract void Handle(object message);

    #region IMessageHandler Members

    /// <summary>
    /// Anything that is not a MessageBase, including a null message, is logged as a null message.
    /// </summary>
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
    /// Callers should check HandlesRequestResponseMessages first, because this always throws.
    /// </summary>
    public IMessageBase HandleRequestResponse(object message)
    {
      throw new NotSupportedException("this handler does not support request response");
    }

    public bool HandlesRequestResponseMessages
    {
      get { return false; }
    }

    public bool HandlesOneWayMessages
    {
      get { return true; }
    }

    /// <summary>
    /// Fixed at 1, the highest priority, for every subclass, since these members are not virtual.
    /// </summary>
    public int Priority
    {
      get { return 1; }
    }

    /// <summary>
    /// True means the request arrives already deserialized rather than as raw content.
    /// </summary>
    public bool DeserializeRequestMessage
    {
      get { return true; }
    }

    #endregion
  }
}
