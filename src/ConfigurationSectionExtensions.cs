/*
 * Turns a configuration section into a typed object. It creates the handler type named in the
 * section's declaration and feeds it the section's raw XML.
 */
using System;
using System.Configuration;
using System.Xml;

namespace DALNOVAN.Integration.Servicebus.Core
{
    public static class ConfigurationSectionExtensions
    {
        public static T GetAs<T>(this ConfigurationSection section)
        {
            var info = section.SectionInformation;

            // The name must be assembly-qualified unless the type lives in the calling assembly or
            // mscorlib.
            var type = Type.GetType(info.Type);
            if (type == null)
                throw new InvalidOperationException(
                    string.Format("Unable to find section handler type '{0}'.", info.Type));

            IConfigurationSectionHandler sectionHandler;
            try
            {
                // A type that lacks the interface fails the cast here, and the failure is rethrown
                // with the type name.
                sectionHandler = (IConfigurationSectionHandler)Activator.CreateInstance(type);
            }
            catch (InvalidCastException ex)
            {
                throw new InvalidOperationException(
                    string.Format(
                        "Section handler type '{0}' does not implement IConfigurationSectionHandler.",
                        info.Type), ex);
            }

            var xml = info.GetRawXml();
            if (xml == null)
                return default(T);
            // A null resolver stops the XML load from fetching external entities or DTDs.
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);

            // The parent and context are passed as null, and a result of another type fails the
            // cast to T.
            return (T)sectionHandler.Create(null, null, doc.DocumentElement);
        }
    }
}
