/*
 * Copies resources embedded in the running assembly either to a file on disk or into a byte array.
 * Both paths look up the manifest name as the assembly's short name plus ".Resource." plus the
 * requested name, and report a missing resource as false or null. Each file written is recorded in
 * a shared static list, so RemoveAllFilesWriten deletes only files that earlier WriteResourceFile
 * calls produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;

namespace SyncPassword
{
    public class ResourceAccess
    {
        /// <summary>
        /// Shared by every caller; an entry is added only after a file has been fully copied.
        /// </summary>
        public static List<string> FileWritenSoFar = new List<string>();

        public static bool RemoveAllFilesWriten()
        {
            // Failed deletions are ignored, the list is never cleared, and the method returns true
            // whatever happened.
            foreach (string file in FileWritenSoFar)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                }
            }

            return true;
        }

        public static bool WriteResourceFile(string resource,
            string destinationPath)
        {
            try
            {
                string platformPath = "x64.";
                System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
                string[] mNames = assem.GetManifestResourceNames();
                string ns = assem.GetName().Name;
                // For an assembly named "SyncPassword" and resource "x64.a.dll", this looks up
                // "SyncPassword.Resource.x64.a.dll".
                Stream s = assem.GetManifestResourceStream(ns + ".Resource." + resource);

                if (s == null)
                {
                    return false;
                }

                // The "x64." prefix is needed to find the resource but is dropped from the file
                // name, so "x64.a.dll" is written as "a.dll".
                if (resource.StartsWith(platformPath))
                    resource = resource.Substring(platformPath.Length);

                destinationPath = destinationPath + "\\" + resource;

                // FileMode.Create replaces any existing file of the same name.
                using (FileStream outStream = new FileStream(destinationPath, FileMode.Create))
                {
                    BinaryWriter writer = new BinaryWriter(outStream);
                    byte[] buffer = new byte[32768];

                    int read;

                    // Copies in 32 KB chunks until Read returns 0 at the end of the stream.
                    while ((read = s.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, read);
                    }

                    writer.Close();

                    FileWritenSoFar.Add(destinationPath);
                }

                return true;
            }
            catch (Exception)
            {
                // A failure still counts as success if the target file exists. If the failure came
                // before the file name was appended, the path is a directory and File.Exists
                // returns false.
                if (File.Exists(destinationPath))
                    return true;
                else
                    return false;
            }
            finally
            {
                GC.Collect();
            }
        }

        public static byte[] ResourceByteStream(string resource)
        {
            System.Reflection.Assembly assem =
                         System.Reflection.Assembly.GetExecutingAssembly();

            string[] mNames = assem.GetManifestResourceNames();

            string ns = assem.GetName().Name;

            Stream s = assem.GetManifestResourceStream(ns + ".Resource." + resource);

            if (s == null)
                return null;

            // The array is sized from the stream's Length, and the loop below copies one byte per
            // call.
            byte[] byt = new byte[s.Length];

            using (MemoryStream myStream = new MemoryStream(byt, true))
            {
                for (int i = 0; i < s.Length; i++)
                {
                    myStream.WriteByte(Convert.ToByte(s.ReadByte()));
                }

                myStream.Close();

                return myStream.ToArray();
            }
        }
    }
}
