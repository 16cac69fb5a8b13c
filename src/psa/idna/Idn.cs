using System.Globalization;

namespace psa.idna
{
    /// <summary>
    /// Internationalized domain names: hands on to the framework's IDNA mapping.
    /// </summary>
    internal static class Idn
    {
        internal static string ToAscii(string host)
        {
            return new IdnMapping().GetAscii(host);
        }
    }
}
