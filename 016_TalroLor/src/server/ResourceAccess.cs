using System;
using System.IO;
using System.Reflection;

namespace LanraLioInstall
{
    /// <summary>
    /// Files the setup carries as manifest resources named "TalroLor.Resource.[x64.]name".
    /// </summary>
    public class ResourceAccess
    {
        private const string platformPath = "x64.";

        private static Stream GetResourceStream(string resource)
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            string name = assem.GetName().Name + ".Resource." + resource;

            foreach (string each in assem.GetManifestResourceNames())
            {
                if (string.Compare(each, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return assem.GetManifestResourceStream(each);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the bytes of a resource, or null when the setup does not carry it.
        /// </summary>
        public static byte[] ResourceByteStream(string resource)
        {
            using (Stream s = GetResourceStream(resource))
            {
                if (s == null)
                    return null;

                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Writes a resource into a folder, as the 32 or 64 bit file of that name.
        /// </summary>
        public static bool WriteResourceFile(string resource, bool is64, bool overwrite, string destinationFolder)
        {
            return WriteResourceFile((is64 ? platformPath : string.Empty) + resource, destinationFolder, overwrite);
        }

        /// <summary>
        /// Writes a resource into a folder (the file keeps the resource name without "x64.") or to a full file path.
        /// </summary>
        public static bool WriteResourceFile(string resource, string destination, bool overwrite)
        {
            string target = destination;
            try
            {
                if (destination.Length == 0 || Directory.Exists(destination))
                {
                    string fileName = resource.StartsWith(platformPath) ? resource.Substring(platformPath.Length) : resource;
                    target = Path.Combine(destination, fileName);
                }

                if (!overwrite && File.Exists(target))
                    return true;

                using (Stream s = GetResourceStream(resource))
                {
                    if (s == null)
                    {
                        IxveNix.UI.Emit.LogEvent("Resource not found: " + resource);
                        return false;
                    }

                    using (FileStream outStream = new FileStream(target, FileMode.Create))
                    {
                        s.CopyTo(outStream);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                IxveNix.UI.Emit.LogEvent("Failed to write " + resource + " to " + target + ": " + ex.Message);
            }
            return false;
        }
    }
}
