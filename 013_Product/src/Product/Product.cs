/*
 * Holds fixed product naming strings and the named-pipe path used for logging.
 */
namespace CydaNia
{
    class Product
    {
        public const string FullName = "Examplesoft Full Disk Encryption";
        public const string ShortName = "Full Disk Encryption";
        public const string Acronym = "EVDABEX";
        
        public const string LogNamePipe = "\\\\.\\pipe\\TMFDELOG_NamedPipe";
    }
}
