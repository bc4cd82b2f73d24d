// Stand-in for the code's hidden strings (StringDecryptor.DecodeString in 003, n.cm in 005):
// nothing is decoded; each gives the number it is handed as its decimal text.
using System.Globalization;

internal static class StringDecryptor
{
    public static string DecodeString(int number)
    {
        return number.ToString(CultureInfo.InvariantCulture);
    }
}

internal static class n
{
    public static string cm(int number)
    {
        return StringDecryptor.DecodeString(number);
    }
}
