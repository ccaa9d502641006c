// Stand-in for the third-party locale plug-in: the device's language and region, read from the
// machine's culture (which the start can set).
using System.Globalization;

public static class PreciseLocale
{
    // Like "en_US"; "en_US" when the culture names no language.
    public static string GetLanguageID()
    {
        string culture = CultureInfo.CurrentUICulture.Name;
        return culture.Length == 0 ? "en_US" : culture.Replace('-', '_');
    }

    // Like "US"; "US" when the culture names no region.
    public static string GetRegion()
    {
        string[] parts = CultureInfo.CurrentUICulture.Name.Split('-');
        return parts.Length > 1 ? parts[parts.Length - 1].ToUpperInvariant() : "US";
    }
}
