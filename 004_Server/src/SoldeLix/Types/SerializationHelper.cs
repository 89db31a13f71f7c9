using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CydaNia.Data.ClientTypes.Communications
{
    /// <summary>
    /// Serializes object for remote communications.
    /// </summary>
    public class SerializationHelper
    {

        /// <summary>
        /// Serializes the specified object to a base 64 encoded string over binary serializer.
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <returns>The serialized object as a bas64 string.</returns>
        public virtual string SerializeToBase64String(object objectToSerialize)
        {
            // BinaryFormatter throws SerializationException for objects whose types are not marked
            // [Serializable].
            IFormatter binSerializer = new BinaryFormatter();
            var theStream = new MemoryStream();
            binSerializer.Serialize(theStream, objectToSerialize);
            return Convert.ToBase64String(theStream.ToArray());
        }

        /// <summary>
        /// Deserializes from string.
        /// </summary>
        /// <param name="serializedBytes">The serialized bytes.</param>
        /// <returns>The deserialized object.</returns>
        public virtual object DeserializeFromBase64String(string serializedBytes)
        {
            IFormatter binSerializer = new BinaryFormatter();
            // Throws FormatException when the string is not valid Base64.
            return binSerializer.Deserialize(new MemoryStream(Convert.FromBase64String(serializedBytes)));
        }

        /// <summary>
        /// Serializes to XML.
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <returns></returns>
        public virtual string SerializeToXml(object objectToSerialize)
        {
            //Serializer to serailize the file
            var theSerializer = new XmlSerializer(objectToSerialize.GetType());

            //memeory stream
            var theStream = new MemoryStream();
            // Serialize xml
            var xmlStreamWriter = new XmlTextWriter(theStream, Encoding.Unicode);
            // The bytes are decoded with the same UTF-16 encoding the writer used, so the two must
            // change together.
            theSerializer.Serialize(xmlStreamWriter, objectToSerialize);
            // BaseStream is the same MemoryStream that was passed to the writer.
            theStream = (MemoryStream)xmlStreamWriter.BaseStream;
            return Encoding.Unicode.GetString(theStream.ToArray());
        }

        /// <summary>
        /// Deserializes from a XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <param name="type">The type.</param>
        /// <returns>The deserialized object.</returns>
        public virtual object DeserializeFromXml(string xml, Type type)
        {
            var theSerializer = new XmlSerializer(type);

            // The string is encoded back to UTF-16, matching SerializeToXml.
            var serializedData = new MemoryStream(Encoding.Unicode.GetBytes(xml));

            // Deserialize xml
            return theSerializer.Deserialize(serializedData);
        }
    }
}
