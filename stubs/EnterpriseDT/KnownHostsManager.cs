// Stand-in for the known-hosts list of an SSH library that no registry serves: it holds the
// public host keys, read from OpenSSH public key files, that a server may show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EnterpriseDT.Net.Ssh
{
    public enum AuthenticationType
    {
        Password,
        PublicKey,
        PublicKeyAndPassword
    }

    public class KnownHostsManager
    {
        readonly List<KeyValuePair<string, string>> hosts = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Reads a line "type base64-key [comment]" of an OpenSSH public key file.
        /// </summary>
        public void AddKnownHost(string host, string publicKeyFile)
        {
            var parts = File.ReadAllText(publicKeyFile).Trim().Split(' ');
            hosts.Add(new KeyValuePair<string, string>(host, parts[0] + " " + parts[1]));
        }

        internal bool Holds(string host, string keyType, byte[] key)
        {
            var shown = keyType + " " + Convert.ToBase64String(key);
            return hosts.Any(h => string.Equals(h.Key, host, StringComparison.OrdinalIgnoreCase) && h.Value == shown);
        }
    }
}
