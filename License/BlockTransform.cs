/// <summary>
/// XORs each byte of data in place with seed[1], the preceding input byte plus 3, and one byte of a
/// linear congruential state that yields two bytes per step, low byte first; returns that same
/// array.
/// </summary>
internal static class BlockTransform
{
    public static byte[] ApplyKeystream(byte[] seed, byte[] data)
    {
        byte key = seed[1];
        int length = data.Length;
        byte previous = (byte)(length + 11 ^ key + 7);
        uint state = (seed[0] | (uint)seed[2] << 8) + ((uint)previous << 3);
        ushort stream = 0;

        for (int x = 0; x < length; x++)
        {
            if ((x & 1) == 0)
            {
                state = state * 214013 + 2531011;
                stream = (ushort)(state >> 16);
            }

            byte streamByte = (byte)stream;
            stream >>= 8;

            byte current = data[x];
            data[x] = (byte)(current ^ key ^ previous + 3 ^ streamByte);
            previous = current;
        }

        return data;
    }
}
