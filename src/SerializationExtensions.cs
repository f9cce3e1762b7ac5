/*
 * Serializes any object to XML with XmlSerializer, keyed on its runtime type, and either returns
 * the text or writes it to a file.
 */
using System.IO;
using System.Xml.Serialization;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public static class SerializationExtensions
  {
    public static string SerializeToString(this object obj)
    {
      // Using GetType means a derived instance passed as a base reference keeps its own members; a
      // null obj throws here.
      var xmlser = new XmlSerializer(obj.GetType());
      var stringWriter = new StringWriter();
      xmlser.Serialize(stringWriter, obj);
      return stringWriter.ToString();
    }

    public static void SerializeToFile(this object obj, string fileName)
    {
      var content = SerializeToString(obj);
      // StreamWriter overwrites any existing file, and the using block disposes it even if the
      // write fails.
      using (StreamWriter outfile = new StreamWriter(fileName))
      {
        outfile.Write(content);
      }
    }
  }
}
