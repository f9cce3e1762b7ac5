/*
 * Constant property names and values for error information in a message context. ErrorSource takes
 * the Sender or Receiver value.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public class ContextProperties
    {
        public const string IsErrorPropertyName = "IsError";
        public const string ErrorSourcePropertyName = "ErrorSource";
        public const string ErrorIdPropertyName = "ErrorId";
        public const string ErrorSourceOnSender = "Sender";
        public const string ErrorSourceOnReceiver = "Receiver";

    }
}
