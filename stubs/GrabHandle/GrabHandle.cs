// Stand-in for GrabHandle.exe, the handle grabber the installer starts from its temporary folder once the preboot is
// on the disk. The real one keeps the preboot kernel file (C:\MAkernel) open so that nothing moves or defragments it
// before the restart. This one opens the kernel file (or the files named on its command line) without sharing
// writes, reports each, and exits with the number of files it could not hold.
using System;
using System.Collections.Generic;
using System.IO;

namespace GrabHandle
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string[] files = args.Length > 0 ? args : new string[] { @"C:\MAkernel" };
            List<FileStream> held = new List<FileStream>();
            int failed = 0;
            foreach (string file in files)
            {
                try
                {
                    held.Add(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read));
                    Console.WriteLine("GrabHandle: holding " + file);
                }
                catch (Exception e)
                {
                    Console.WriteLine("GrabHandle: cannot hold " + file + ": " + e.Message);
                    failed++;
                }
            }
            foreach (FileStream stream in held)
            {
                stream.Dispose();
            }
            return failed;
        }
    }
}
