/*
 * Models tool holders and named assemblies, each assembly listing its bill-of-materials items, and
 * converts the whole tree to and from XML with XmlSerializer. ToXML writes indented UTF-8 text
 * from the current object graph, and the static FromXML builds a new graph from such text. Neither
 * method throws: a failure comes back as an empty string or as null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace CSMastercamAssembly
{
    /// <summary>
    /// The root element is named "MastercamAssembly". The nested classes below appear in a document
    /// only under the element names given by the XmlArrayItem attributes.
    /// </summary>
    [XmlRoot(ElementName = "MastercamAssembly")]
    public class MastercamAssembly
    {
        [XmlArray(ElementName = "Holders")]
        [XmlArrayItem(ElementName = "Holder")]
        public List<MastercamHolder> Holders { get; set; }

        [XmlArray(ElementName = "Assemblies")]
        [XmlArrayItem(ElementName = "Assembly")]
        public List<MCAssembly> Assemblies { get; set; }

        /// <summary>
        /// Both lists start empty, so callers can add holders or assemblies to a new object without
        /// checking for null.
        /// </summary>
        public MastercamAssembly()
        {
            Holders = new List<MastercamHolder>();
            Assemblies = new List<MCAssembly>();
        }

        public string ToXML()
        {
            try
            {
                XmlSerializer OSXmlSerializer = new XmlSerializer(typeof(MastercamAssembly));
                string string_xml = "";

                using (MemoryStream OSMemoryStream = new MemoryStream())
                {
                    // The writer is disposed before the stream is read, so all of its buffered
                    // output has reached the stream by then.
                    using (XmlWriter OSXmlWriter = XmlWriter.Create(OSMemoryStream, new XmlWriterSettings() { Encoding = Encoding.UTF8, Indent = true }))
                    {
                        OSXmlSerializer.Serialize(OSXmlWriter, this);
                    }
                    // The stream's bytes are decoded as UTF-8, which matches the encoding the
                    // writer was given.
                    string_xml = Encoding.UTF8.GetString(OSMemoryStream.ToArray());
                }
                return string_xml;
            }
            catch (Exception)
            {
                // Every exception becomes an empty string, so a caller cannot tell why
                // serialization failed.
                return "";
            }
        }

        /// <summary>
        /// The input text is encoded as UTF-8 bytes and parsed from memory, with DTD processing
        /// prohibited and no resolver for external resources.
        /// </summary>
        public static MastercamAssembly FromXML(string xml)
        {
            try
            {
                XmlSerializer OSXmlSerializer = new XmlSerializer(typeof(MastercamAssembly));
                using (MemoryStream OSMemoryStream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                using (XmlReader OSXmlReader = XmlReader.Create(OSMemoryStream, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    return (MastercamAssembly)OSXmlSerializer.Deserialize(OSXmlReader);
                }
            }
            catch (Exception)
            {
                // Null covers every failure, including malformed XML, a DTD in the input, or a
                // root element other than "MastercamAssembly".
                return null;
            }
        }

        /// <summary>
        /// A holder is described entirely by text fields, except for two boolean flags.
        /// </summary>
        [XmlRoot(ElementName = "MastercamHolder")]
        public class MastercamHolder
        {
            [XmlElement(ElementName = "HolderName")]
            public string HolderName { get; set; }
            [XmlElement(ElementName = "ManufacturerName")]
            public string ManufacturerName { get; set; }
            [XmlElement(ElementName = "UpperConnectionType")]
            public string UpperConnectionType { get; set; }
            [XmlElement(ElementName = "UpperConnectionSize")]
            public string UpperConnectionSize { get; set; }
            [XmlElement(ElementName = "LowerConnectionType")]
            public string LowerConnectionType { get; set; }
            [XmlElement(ElementName = "LowerConnectionSize")]
            public string LowerConnectionSize { get; set; }
            [XmlElement(ElementName = "CatalogID")]
            public string CatalogID { get; set; }
            [XmlElement(ElementName = "Description")]
            public string Description { get; set; }
            [XmlElement(ElementName = "IsMetric")]
            public bool IsMetric { get; set; }
            [XmlElement(ElementName = "ThruCoolant")]
            public bool ThruCoolant { get; set; }
            [XmlElement(ElementName = "StepFile")]
            public string StepFile { get; set; }
        }

        /// <summary>
        /// A BOM item has an integer Position that defaults to 0 and nullable lengths, so a length
        /// can be left unset instead of being zero.
        /// </summary>
        [XmlRoot(ElementName = "MCBOM")]
        public class MCBOM
        {
            [XmlElement(ElementName = "Position")]
            public int Position { get; set; }
            [XmlElement(ElementName = "JSON")]
            public bool JSON { get; set; }
            [XmlElement(ElementName = "Name")]
            public string Name { get; set; }
            [XmlElement(ElementName = "ManufacturerName")]
            public string ManufacturerName { get; set; }
            [XmlElement(ElementName = "Projection")]
            public double? Projection { get; set; }
            [XmlElement(ElementName = "OverallLength")]
            public double? OverallLength { get; set; }
            [XmlElement(ElementName = "RemoveLength")]
            public double? RemoveLength { get; set; }
        }

        [XmlRoot(ElementName = "MCAssembly")]
        public class MCAssembly
        {
            [XmlElement(ElementName = "AssemblyName")]
            public string AssemblyName { get; set; }
            /// <summary>
            /// Items are written as "BOMItem" elements inside a "BOM" element. This list is not
            /// created automatically, so it may be null.
            /// </summary>
            [XmlArray(ElementName = "BOM")]
            [XmlArrayItem(ElementName = "BOMItem")]
            public List<MCBOM> BOM { get; set; }
        }
    }
}
