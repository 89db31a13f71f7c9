#region

using System;
using System.Data;
using System.Xml;

#endregion

namespace CydaNia {
    /// <summary>
    /// Summary description for Scratchspace.
    /// </summary>
    public abstract class Scratchspace {
        /// <summary>
        /// Converts xml to data set.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static DataSet ConvertToDataSet(string xml) {
            // Returns null on any failure, including null input, after writing the error to the
            // console.
            try {
                var ds = new DataSet();

                using (var reader = new System.IO.StringReader(xml)) {
                    // With DTDs prohibited, a document containing a DOCTYPE throws and takes the
                    // null path.
                    var settings = new XmlReaderSettings {
                        DtdProcessing = DtdProcessing.Prohibit,
                        XmlResolver = null
                    };
                    using (var xmlReader = XmlReader.Create(reader, settings)) {
                        ds.ReadXml(xmlReader);
                    }
                }

                return ds;
            } catch (Exception ex) {
                if (xml != null) {
                    Console.WriteLine("the XML was " + xml);
                }
                Console.WriteLine(ex.ToString());

            }
            return null;
        }

        /// <summary>
        /// Gets the scratch space.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetScratchSpace() {
            // Base versions do nothing and report failure with null or false. Subclasses override
            // what they support.
            return null;
        }

        /// <summary>
        /// Sets the scratch space.
        /// </summary>
        /// <param name="newScratchSpace">The new scratch space.</param>
        /// <returns></returns>
        public virtual bool SetScratchSpace(byte[] newScratchSpace) {
            return false;
        }

        /// <summary>
        /// Inits the scratch space on disk.
        /// </summary>
        /// <returns></returns>
        public virtual bool InitScratchSpaceOnDisk() {
            return false;
        }

        /// <summary>
        /// Removes the scratch space from disk.
        /// </summary>
        /// <returns></returns>
        public virtual bool RemoveScratchSpaceFromDisk() {
            return false;
        }
    }
}
