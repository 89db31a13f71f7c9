/*
 * Compile-time product naming constants; the full and short names hold identical text.
 */
namespace CydaNia {
    internal class Product {
        public const string FullName = "Contoso Endpoint Encryption Security Components";
        public const string ShortName = "Contoso Endpoint Encryption Security Components";
        public const string Acronym = "CEESC";
    }
}
