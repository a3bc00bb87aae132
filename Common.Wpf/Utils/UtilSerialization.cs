/*
 * Turns an object into XML text with DataContractSerializer and reads that text back as a given
 * type, so the output of SerializeDataContract is the input DeserializeDataContract expects.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Teldetix.Utils
{
    /// <summary>
    /// DataContractSerializer over XML text.
    /// </summary>
    public static class UtilSerialization
    {
        public static string SerializeDataContract(object value)
        {
            // The serializer is built for the runtime type, so a derived object is written with
            // its own contract. Value must not be null, since GetType is called on it.
            var serializer = new DataContractSerializer(value.GetType());
            using (var writer = new StringWriter())
            {
                // The XmlWriter is disposed before the StringWriter is read, which flushes its
                // buffered output; reading inside the inner using could return incomplete text.
                using (var xmlWriter = XmlWriter.Create(writer))
                    serializer.WriteObject(xmlWriter, value);
                return writer.ToString();
            }
        }

        public static T DeserializeDataContract<T>(string text)
        {
            var serializer = new DataContractSerializer(typeof(T));
            // Text that is not well-formed XML, or that does not fit T's contract, makes the
            // reader or ReadObject throw.
            using (var xmlReader = XmlReader.Create(new StringReader(text)))
                return (T)serializer.ReadObject(xmlReader);
        }
    }
}
