/*
 * Serializer contract: writes objects to streams and reads them back as a requested CLR type.
 */
using System.IO;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public interface ISerializer
    {
        object Deserialize(Stream stream, global::System.Type clrType);
        void Serialize(Stream stream, object message);
    }
}
