/*
 * Names the payload format; Invalid is first, so it is the default value.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public enum SerializationFormat
    {
        Invalid,

        Json,

        Xml
    }
}
