/*
 * Tags a logged message as either a request or a response.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public enum LogMessageType
    {
        Request,
        Response
    }
}
