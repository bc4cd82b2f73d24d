// Stand-in for the SFTP client class of a library that no registry serves: only the members
// UploadUtility calls, handing the transfer on to SSH.NET.
using System.Collections.Generic;
using System.IO;
using EnterpriseDT.Net.Ssh;
using Renci.SshNet;

namespace EnterpriseDT.Net.Ftp
{
    public enum SecureFTPServerValidationType
    {
        None,
        Automatic
    }

    public class SecureFTPConnection
    {
        SftpClient client;

        public string LicenseOwner { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>
        /// Protocol is never read in this stub, so every connection is SFTP through SSH.NET, while
        /// the library's class chooses among its protocols by this property.
        /// </summary>
        public FileTransferProtocol Protocol { get; set; }
        public KnownHostsManager KnownHosts { get; } = new KnownHostsManager();
        public SecureFTPServerValidationType ServerValidation { get; set; }
        public AuthenticationType AuthenticationMethod { get; set; }
        public string ServerAddress { get; set; }
        public int ServerPort { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ClientPrivateKeyFile { get; set; }
        public string ClientPrivateKeyPassphrase { get; set; }

        public void Connect()
        {
            var methods = new List<AuthenticationMethod>();
            if (AuthenticationMethod != AuthenticationType.Password)
            {
                var key = ClientPrivateKeyPassphrase == null ? new PrivateKeyFile(ClientPrivateKeyFile) : new PrivateKeyFile(ClientPrivateKeyFile, ClientPrivateKeyPassphrase);
                methods.Add(new PrivateKeyAuthenticationMethod(UserName, key));
            }
            if (AuthenticationMethod != AuthenticationType.PublicKey)
            {
                methods.Add(new PasswordAuthenticationMethod(UserName, Password ?? ""));
            }
            client = new SftpClient(new ConnectionInfo(ServerAddress, ServerPort, UserName, methods.ToArray()));
            client.HostKeyReceived += (sender, e) =>
            {
                e.CanTrust = ServerValidation == SecureFTPServerValidationType.None || KnownHosts.Holds(ServerAddress, e.HostKeyName, e.HostKey);
            };
            client.Connect();
        }

        public void UploadFile(string localPath, string remoteFile)
        {
            using (var input = File.OpenRead(localPath))
            {
                client.UploadFile(input, remoteFile, true);
            }
        }

        public void Close(bool abort)
        {
            client.Disconnect();
            client.Dispose();
        }
    }
}
