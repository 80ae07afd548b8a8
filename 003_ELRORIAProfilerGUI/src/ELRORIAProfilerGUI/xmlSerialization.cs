/*
 * Generic helpers that turn an object of type T into an XML string and back, using XmlSerializer
 * with UTF-8 bytes in memory in both directions. Serializing returns null on any failure.
 * Deserializing lets exceptions reach the caller and refuses DTDs and external resolution.
 */
using System;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace ELRORIAProfilerGUI
{
    class xmlSerialization<T>
    {
        /// <summary>
        /// Writes through a UTF-8 XmlTextWriter into a memory stream, then decodes the stream's
        /// bytes into a string. Any exception yields null, and the finally block closes the writer
        /// on every path.
        /// </summary>
        public static string SerializeObject(T obj)
        {
            string xmlString = null;
            XmlTextWriter xmlTextWriter = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(typeof(T));
                xmlTextWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.UTF8);
                xs.Serialize(xmlTextWriter, obj);
                xmlString = Utility.Utf8ByteArray2String(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (xmlTextWriter != null) xmlTextWriter.Close();
            }
            return xmlString;
        }
        /// <summary>
        /// With DTD processing prohibited and no resolver, the reader loads no external resources.
        /// Malformed XML throws, and RunModel catches that.
        /// </summary>
        public static T DeserializeObject(string xmlString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream(Utility.String2Utf8ByteArray(xmlString));
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return (T)xs.Deserialize(XmlReader.Create(memoryStream, settings));
        }
    }
}
