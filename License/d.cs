using System.Globalization;

/// <summary>
/// The licence key's data: its hex text as bytes, and the key bytes as the payload they carry.
/// </summary>
internal static class d
{
    static readonly byte[] Seed = { 0x43, 0x79, 0x56 };

    public static byte[] ch(string hex)
    {
        byte[] bytes = new byte[hex.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
        return bytes;
    }

    /// <summary>
    /// Works on a copy, since ApplyKeystream alters the array it is given.
    /// </summary>
    public static byte[] ch(byte[] keyBytes)
    {
        return BlockTransform.ApplyKeystream(Seed, (byte[])keyBytes.Clone());
    }
}
