/*
 * Lists the kinds of value a message property can hold.
 */
using System;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public enum MessagePropertyType
    {
        Bool,
        Bytes,
        Complex,
        DateTime,
        Float,
        Guid,
        Integer,
        String
    }
}
