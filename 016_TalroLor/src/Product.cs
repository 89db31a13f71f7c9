/*
 * Holds the product's display names, acronym and a named-pipe path as shared string constants.
 */
namespace CydaNia
{
    class Product
    {
        public const string FullName = "AlmeZo Full Disk Encryption";
        public const string ShortName = "Full Disk Encryption";
        public const string Acronym = "EVDABEX";

        public const string LogNamePipe = "\\\\.\\pipe\\TMFDELOG_NamedPipe";
    }
}
