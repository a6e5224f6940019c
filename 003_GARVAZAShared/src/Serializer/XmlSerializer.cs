/*
 * Converts an object to an XML string and back with System.Xml.Serialization.XmlSerializer for
 * type T. Serialize rejects null values; Deserialize returns default for null or empty input.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace GARVAZA.Shared.Serializer
{
    public class XmlSerializer
    {
        public static string Serialize<T>(T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var xmlserializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

            // The output has an XML declaration and no indentation. Because the writer wraps a
            // StringWriter, the declaration names the StringWriter's UTF-16 encoding rather than
            // UTF8.
            var settings = new XmlWriterSettings()
            {
                Encoding = Encoding.UTF8,
                Indent = false,
                OmitXmlDeclaration = false,
            };

            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
                {
                    xmlserializer.Serialize(xmlWriter, value);
                }
                // The text is read only after the XmlWriter is disposed, which flushes its
                // buffered output; reading it earlier could give incomplete XML.
                return stringWriter.ToString();
            }
        }

        public static T? Deserialize<T>(string xml)
        {
            // Null or empty input returns default(T) without throwing. Malformed XML throws from
            // Deserialize.
            if (string.IsNullOrEmpty(xml))
            {
                return default;
            }

            var xmlserializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            var settings = new XmlReaderSettings();

            using var textreader = new StringReader(xml);
            using var xmlreader = XmlReader.Create(textreader, settings);
            return (T?)xmlserializer.Deserialize(xmlreader);
        }
    }
}
