/*
 * Decodes text stored in URL form: %XX escapes (UTF-8) become their characters and '+' becomes a
 * space.
 */
using System.Net;

public static class StringConverter
{
    public static string ConvertFromURL(string s)
    {
        return WebUtility.UrlDecode(s);
    }
}
