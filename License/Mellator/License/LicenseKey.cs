/*
 * Turns license data into a 36-character key string and reads it back. A 15-byte payload holds a
 * seed, a 2-byte prefix, a 3-byte suffix, a 3-byte expiration and a 6-byte nonce. ComputeSignature
 * hashes that payload together with a fixed salt and keeps 3 bytes; IsValid compares those bytes
 * with the stored signature. ToString writes the stored key bytes and the signature as hex in six
 * groups of six characters. Parse takes such a string apart and fills the same fields.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace Mellator.License
{
    public class LicenseKey
    {
        private byte seed;
        private byte[] prefix;
        private byte[] suffix;
        private byte[] expiration;
        private byte[] nonce;
        private byte[] signature;
        private byte[] keyBytes;
        /// <summary>
        /// One shared generator, used only to draw the random seed byte in the parameterless
        /// constructor.
        /// </summary>
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();

        public LicenseKey()
        {
            byte[] seedBuffer = new byte[1];
            random.GetBytes(seedBuffer);
            seed = seedBuffer[0];
            prefix = null;
            suffix = null;
            // The nonce is the first 6 bytes of an MD5 hash of a fresh GUID, so two new keys with
            // the same fields still get different payloads. Prefix, suffix, expiration, key bytes
            // and signature stay null until they are set.
            nonce = MD5.Create().ComputeHash(Guid.NewGuid().ToByteArray()).Take(6).ToArray();
            signature = null;
            keyBytes = null;
            expiration = null;
        }

        public LicenseKey(string key)
        {
            Parse(key);
        }

        public void Parse(string key)
        {
            // The length checks run after the separator is removed. Exactly 36 characters must
            // remain: 30 for the key bytes and 6 for the signature.
            string compact = key.Replace(StringDecryptor.DecodeString(867731592), string.Empty);
            if (compact.Length > 36)
            {
                throw new LicenseKeyException(StringDecryptor.DecodeString(867731632));
            }
            if (compact.Length < 36)
            {
                throw new LicenseKeyException(StringDecryptor.DecodeString(867731805));
            }
            keyBytes = d.ch(compact.Substring(0, 30));
            // Both the seed and the 15 payload fields are sliced from this second result at
            // offsets 0, 1, 3, 6 and 9.
            byte[] payload = d.ch(keyBytes);
            seed = payload[0];
            prefix = new byte[2];
            Array.Copy(payload, 1, prefix, 0, 2);
            suffix = new byte[3];
            Array.Copy(payload, 3, suffix, 0, 3);
            expiration = new byte[3];
            Array.Copy(payload, 6, expiration, 0, 3);
            nonce = new byte[6];
            Array.Copy(payload, 9, nonce, 0, 6);
            signature = d.ch(compact.Substring(30, 6));
        }

        public string GetPrefix()
        {
            if (prefix == null)
            {
                throw new Exception(StringDecryptor.DecodeString(867731833));
            }
            string text = Encoding.UTF8.GetString(prefix);
            // Payload fields are zero-padded, so a prefix shorter than 2 bytes comes back with
            // trailing '\0' characters; trimming them restores the text that was set.
            return text.TrimEnd(new char[1]);
        }

        public void SetPrefix(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            // The limit is on UTF-8 bytes, not on characters, so a single non-ASCII character can
            // already use both bytes.
            if (bytes.Length > 2)
            {
                throw new Exception(StringDecryptor.DecodeString(867731742));
            }
            prefix = bytes;
        }

        public string GetSuffix()
        {
            if (suffix == null)
            {
                throw new Exception(StringDecryptor.DecodeString(867731750));
            }
            string text = Encoding.UTF8.GetString(suffix);
            return text.TrimEnd(new char[1]);
        }

        public void SetSuffix(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length > 3)
            {
                throw new Exception(StringDecryptor.DecodeString(867731910));
            }
            suffix = bytes;
        }

        public DateTime? GetExpirationDate()
        {
            byte[] buffer = new byte[4];
            if (expiration != null)
            {
                expiration.CopyTo(buffer, 0);
            }
            // The 3 stored bytes are widened to a 4-byte int, with the top byte left at zero. A
            // count of 0 means no expiration, so a date of exactly 2000-01-01 also reads back as
            // null.
            int days = BitConverter.ToInt32(buffer, 0);
            if (days == 0)
            {
                return null;
            }
            DateTime date = new DateTime(2000, 1, 1);
            date += new TimeSpan(days, 0, 0, 0);
            return date;
        }

        public void SetExpirationDate(DateTime? value)
        {
            if (!value.HasValue)
            {
                expiration = new byte[3];
                return;
            }
            // Stored as whole days since 2000-01-01. For example, 2000-01-11 gives 10 days, which
            // is stored as {10, 0, 0} on a little-endian machine.
            TimeSpan span = value.Value - new DateTime(2000, 1, 1);
            byte[] bytes = BitConverter.GetBytes(span.Days);
            // A nonzero high byte means the day count does not fit in 3 bytes: 16,777,216 days or
            // more, or any date before 2000, whose negative count sets that byte.
            if (bytes[3] > 0)
            {
                throw new Exception(StringDecryptor.DecodeString(867731945));
            }
            expiration = new byte[] { bytes[0], bytes[1], bytes[2] };
        }

        public void SetSignature(byte[] value)
        {
            signature = value;
        }

        public byte[] GetKeyBytes()
        {
            return keyBytes;
        }

        public void SetKeyBytes(byte[] value)
        {
            keyBytes = value;
        }

        public void SetSeedByte(byte value)
        {
            seed = value;
        }

        public void SetNonce(byte[] value)
        {
            nonce = value;
        }

        /// <summary>
        /// Returns false instead of throwing when there is no signature or the check fails. A
        /// signature set to anything other than 3 bytes can never match.
        /// </summary>
        public virtual bool IsValid()
        {
            try
            {
                if (signature == null)
                {
                    throw new Exception(StringDecryptor.DecodeString(867731852));
                }
                byte[] expected = ComputeSignature();
                return signature.SequenceEqual(expected);
            }
            catch
            {
                return false;
            }
        }

        public byte[] ComputeSignature()
        {
            byte[] salt = Encoding.UTF8.GetBytes(StringDecryptor.DecodeString(867731883));
            // The salt follows the 15 payload bytes, so changing the salt or any payload field
            // changes the 3-byte signature.
            byte[] data = new byte[15 + salt.Length];
            BuildPayload().CopyTo(data, 0);
            salt.CopyTo(data, 15);
            return MD5.Create().ComputeHash(data).Take(3).ToArray();
        }

        /// <summary>
        /// Null fields stay as zero bytes. A nonce longer than 6 bytes would overrun the 15-byte
        /// array and make CopyTo throw, because SetNonce does not check the length.
        /// </summary>
        public byte[] BuildPayload()
        {
            byte[] payload = new byte[15];
            payload[0] = seed;
            if (prefix != null)
            {
                prefix.CopyTo(payload, 1);
            }
            if (suffix != null)
            {
                suffix.CopyTo(payload, 3);
            }
            if (expiration != null)
            {
                expiration.CopyTo(payload, 6);
            }
            if (nonce != null)
            {
                nonce.CopyTo(payload, 9);
            }
            return payload;
        }

        public override string ToString()
        {
            // The buffer is 18 bytes: 15 key bytes at offset 0 and a 3-byte signature at 15.
            // Missing parts stay zero, and the result gives 36 hex digits.
            byte[] buffer = new byte[18];
            if (GetKeyBytes() != null)
            {
                GetKeyBytes().CopyTo(buffer, 0);
            }
            if (signature != null)
            {
                signature.CopyTo(buffer, 15);
            }
            string separator = StringDecryptor.DecodeString(867731592);
            string hex = BitConverter.ToString(buffer);
            hex = hex.Replace(separator, string.Empty);
            // Six groups of six hex digits are joined by the same separator that Parse removes.
            string[] parts = new string[11];
            parts[0] = hex.Substring(0, 6);
            parts[1] = separator;
            parts[2] = hex.Substring(6, 6);
            parts[3] = separator;
            parts[4] = hex.Substring(12, 6);
            parts[5] = separator;
            parts[6] = hex.Substring(18, 6);
            parts[7] = separator;
            parts[8] = hex.Substring(24, 6);
            parts[9] = separator;
            parts[10] = hex.Substring(30, 6);
            return string.Concat(parts);
        }

        [Serializable]
        public sealed class LicenseKeyException : Exception
        {
            public LicenseKeyException()
            {
            }

            public LicenseKeyException(string message) : base(message)
            {
            }

            /// <summary>
            /// The message is a composite format string, so stray braces in it make string.Format
            /// throw.
            /// </summary>
            public LicenseKeyException(string message, params object[] args) : base(string.Format(message, args))
            {
            }

            public LicenseKeyException(string message, Exception innerException) : base(message, innerException)
            {
            }

            public LicenseKeyException(string message, Exception innerException, params object[] args) : base(string.Format(message, args), innerException)
            {
            }

            /// <summary>
            /// Used when the exception is deserialized.
            /// </summary>
            private LicenseKeyException(SerializationInfo info, StreamingContext context) : base(info, context)
            {
            }
        }
    }
}
