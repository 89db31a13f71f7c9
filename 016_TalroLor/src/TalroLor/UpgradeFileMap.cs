/*
 * Groups an old file name, a resource name and a resulting file name. The constructor takes them
 * as old, resource, resulting, which is not the property order.
 */
namespace IxveNix.UpgradeClasses
{
    public class FileMap
    {
        public string OldFileName { get; set; }
        public string ResultingfileName { get; set; }
        public string ResourceName { get; set; }

        public FileMap(string oldFile, string resourceName, string resultingFile)
        {
            OldFileName = oldFile;
            ResultingfileName = resultingFile;
            ResourceName = resourceName;
        }
    }
}
