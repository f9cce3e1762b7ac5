/*
 * A section handler that deserializes a config section with XmlSerializer into the type named by
 * the section's type attribute. A name that does not resolve to a type gives null.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{

    public class ObjectConfigHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            var nav = section.CreateNavigator();

            // The XPath string() function returns an empty string, not null, when the attribute is
            // absent.
            var objType = (string)nav.Evaluate("string(@type)");
            if (objType == null)
            {
                return null;
            }

            var type = Type.GetType(objType);
            if (type == null)
            {
                return null;
            }

            var ser = new XmlSerializer(type);

            var reader = new XmlNodeReader(section);
            // The section element's name must match the root name XmlSerializer expects for the
            // type; for example, a section named CoreConfiguration for CoreConfiguration.
            return ser.Deserialize(reader);
        }
    }
}
