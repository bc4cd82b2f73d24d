/*
 * Uploads a local file to a remote server over FTP, SFTP or HTTP, and exposes this to COM callers
 * through one public entry point. UploadFile checks that the local file exists, then picks a
 * transfer routine by the upper-cased protocol name and passes on only the arguments that routine
 * uses. The FTP and SFTP routines each build a new connection object, connect, upload and close it
 * in a finally block, so no connection is kept between calls. The SFTP routine also reads the
 * instance's license properties, which must be set before uploading, and wraps any failure in a
 * message naming the last step it reached.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using EnterpriseDT.Net.Ftp;
using EnterpriseDT.Net.Ssh;
using System.Net;

namespace CysaVo.PdfWriter
{
    /// <summary>
    /// COM clients create this class by this ProgId or Guid, so changing either stops those clients
    /// from finding it.
    /// </summary>
    [ProgId("CysaVo.PdfWriter.Upload")]
    [Guid("01D0A1B7-BC26-44CB-B55A-3D6EFB76135F")]
    [ComVisible(true)]
    public class UploadUtility
    {
        /// <summary>
        /// Copied onto the SFTP connection before it connects; the FTP and HTTP uploads do not read
        /// this pair.
        /// </summary>
        public string LicenseOwner { get; set; }
        public string LicenseKey { get; set; }

        /// <summary>
        /// Each protocol uses only some of the arguments: url only for HTTP; serverAddress,
        /// serverPort and remoteFile only for FTP and SFTP; and the validation, known-host and key
        /// arguments only for SFTP. A serverPort of 0 selects the protocol's default port.
        /// </summary>
        public void UploadFile(string protocol, string url, string serverAddress, int serverPort, string userName, string password, string localFile, string remoteFile, string serverValidationType, string knownHosts, string authenticationType, string privateKeyFile, string privateKeyPassword)
        {
            // This check runs before the protocol is matched, so a missing file is reported even
            // when the protocol name is unknown.
            if (!File.Exists(localFile))
            {
                throw new Exception($"Cannot upload file. The local file '{localFile}' does not exist.");
            }

            // ToUpper makes the match case-insensitive, so "sftp" and "SFTP" take the same branch;
            // FTPS is recognised but rejected with its own message, separate from the one for
            // unknown names.
            switch (protocol.ToUpper())
            {
                case "FTP":
                    UploadFTP(serverAddress, serverPort, userName, password, localFile, remoteFile);
                    break;
                case "SFTP":
                    UploadSFTP(serverAddress, serverPort, userName, password, localFile, remoteFile, serverValidationType, knownHosts, authenticationType, privateKeyFile, privateKeyPassword);
                    break;
                case "FTPS":
                    throw new Exception($"Unsupported upload protocol '{protocol.ToUpper()}'.");
                case "HTTP":
                    UploadHTTP(url, userName, password, localFile);
                    break;
                default:
                    throw new Exception($"Unknown upload protocol '{protocol.ToUpper()}'.");
            }
        }

        /// <summary>
        /// Posts the file to url and turns a WebException into a plain Exception whose message
        /// holds the URL and, when the server answered, its numeric status and description; other
        /// exceptions are rethrown as they are.
        /// </summary>
        static void UploadHTTP(string url, string userName, string password, string localFile)
        {
            // ServicePointManager is process-wide, so TLS 1.2 also applies to other HTTP requests
            // made in this process after this call.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            WebClient webClient = new WebClient();
            try
            {
                // Credentials are attached only for a non-empty user name; otherwise the request
                // is sent without them.
                if (userName != null && userName != "")
                {
                    webClient.Credentials = new NetworkCredential(userName, password);
                }

                // WebClient.UploadFile sends the file as a multipart form body with the given
                // method.
                webClient.UploadFile(url, @"POST", localFile);

            }
            catch (WebException webEx)
            {
                string responseText = "";
                // The default status is overwritten whenever the server sent a response.
                HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
                try
                {
                    // A response exists when the server replied, for example with 404, which
                    // yields a message ending "Response 404: Not Found".
                    if (webEx != null && webEx.Response != null)
                    {
                        HttpWebResponse response = webEx.Response as HttpWebResponse; 
                        statusCode = response.StatusCode;
                        responseText = response.StatusDescription;
                        throw new Exception($"Error uploading to {url}. {webEx.Message} Response {(int)statusCode}: {responseText}");
                    }
                    else
                    {
                        // With no response, as when the connection itself failed, the inner
                        // exception's text is appended on its own line if there is one.
                        throw new Exception($"Error uploading to {url}.\n{webEx.Message}{(webEx.InnerException == null ? "" : "\n" + webEx.InnerException.Message)}");
                    }
                }
                catch {
                    throw;                     
                }
            }
            catch {
                throw;
            }
        }

        void UploadFTP(string serverAddress, int serverPort, string userName, string password, string localFile, string remoteFile)
        {
            // Port 0 means the standard FTP port 21.
            if (serverPort == 0)
            {
                serverPort = 21;
            }

            FTPConnection ftpConnection = new FTPConnection
            {
                Protocol = FileTransferProtocol.FTP,
                ServerAddress = serverAddress,
                ServerPort = serverPort,
                UserName = userName,
                Password = password
            };
            // Connect runs outside the try, so if it throws, Close below is not called.
            ftpConnection.Connect();
            try
            {
                ftpConnection.UploadFile(localFile, remoteFile);
            }
            finally
            {
                // Close(true) runs whether or not the upload throws.
                ftpConnection.Close(true);
            }
        }

        void UploadSFTP(string serverAddress, int serverPort, 
            string userName, string password, 
            string localFile, string remoteFile, string serverValidationType, string knownHosts, 
            string authenticationType, string privateKeyFile, string privateKeyPassword)
        {
            // Each step stores a short label here before it runs; the catch at the end puts the
            // label of the last step reached into its message, for example "hint: Connect" when
            // connecting failed.
            string exceptionPrefix = "";
            try
            {
                exceptionPrefix = "begin";
                if (serverPort == 0)
                {
                    serverPort = 22;
                }

                exceptionPrefix = "Instantiate SecureFTPConnection";
                SecureFTPConnection sftpConnection = new SecureFTPConnection();

                exceptionPrefix = "Set the license";
                sftpConnection.LicenseOwner = this.LicenseOwner;
                sftpConnection.LicenseKey = this.LicenseKey;


                exceptionPrefix = "Select SFTP";
                sftpConnection.Protocol = FileTransferProtocol.SFTP;

                // knownHosts holds entries separated by '*', each written as host|publicKeyFile;
                // entries that do not split into exactly two parts are skipped. For
                // "hostA|a.pub*hostB|", hostA is added with a.pub after that file is checked, and
                // hostB with an empty file name, which skips the check.
                if (knownHosts != null && knownHosts != "")
                {
                    exceptionPrefix = "Has known hosts";
                    foreach (var item in knownHosts.Split('*'))
                    {
                        exceptionPrefix = $"Known host is {item}";
                        var items = item.Split('|');
                        if (items.Length == 2)
                        {
                            exceptionPrefix = $"Has public key file";
                            string knownHostName = items[0];
                            string publicKeyFile = items[1];

                            exceptionPrefix = $"Known host is {knownHostName} and public key file is {publicKeyFile}.";
                            if (publicKeyFile != null && publicKeyFile != "" && !File.Exists(publicKeyFile))
                            {
                                throw new Exception($"Error in SFTP upload. The host public key file '{publicKeyFile}' was not found.");
                            }

                            exceptionPrefix = "Add known host";
                            sftpConnection.KnownHosts.AddKnownHost(knownHostName, publicKeyFile);
                        }
                    }
                }

                exceptionPrefix = "Server validation";
                // An empty value means automatic validation; any other unlisted value stops the
                // upload before connecting.
                switch (serverValidationType.ToLower())
                {
                    case "none":
                        sftpConnection.ServerValidation = SecureFTPServerValidationType.None;
                        break;
                    case "automatic":
                    case "":
                        sftpConnection.ServerValidation = SecureFTPServerValidationType.Automatic;
                        break;
                    default:
                        throw new Exception($"Unknown server validation type '{serverValidationType}' in UploadSFTP.");
                }

                exceptionPrefix = "Authentication Type";
                // An empty value means password authentication.
                switch (authenticationType.ToLower())
                {
                    case "password":
                    case "":
                        sftpConnection.AuthenticationMethod = AuthenticationType.Password;
                        break;
                    case "publickey":
                        sftpConnection.AuthenticationMethod = AuthenticationType.PublicKey;
                        break;
                    case "publickeyandpassword":
                        sftpConnection.AuthenticationMethod = AuthenticationType.PublicKeyAndPassword;
                        break;
                    default:
                        throw new Exception($"Unknown authentication type '{authenticationType}' in UploadSFTP.");
                }


                exceptionPrefix = "Setting server address and credentials";
                sftpConnection.ServerAddress = serverAddress;
                sftpConnection.ServerPort = serverPort;
                sftpConnection.UserName = userName;
                sftpConnection.Password = password;

                // A key file path that is given must exist; checking before Connect lets the error
                // name the missing file.
                if (privateKeyFile != null && privateKeyFile != "")
                {
                    exceptionPrefix = "Has private key file";
                    if (!File.Exists(privateKeyFile))
                    {
                        throw new Exception($"Error in SFTP upload. The client's private key file '{privateKeyFile}' was not found.");
                    }
                    sftpConnection.ClientPrivateKeyFile = privateKeyFile;
                }
                exceptionPrefix = "Set private key password";
                // The passphrase is set independently of the key file, and only when it is
                // non-empty.
                if (privateKeyPassword != null && privateKeyPassword != "")
                {
                    sftpConnection.ClientPrivateKeyPassphrase = privateKeyPassword;
                }

                exceptionPrefix = "Connect";
                // Connect runs outside the inner try, so a failed connection skips Close and goes
                // straight to the outer catch with the hint "Connect".
                sftpConnection.Connect();

                try
                {
                    exceptionPrefix = "Call UploadFile";
                    sftpConnection.UploadFile(localFile, remoteFile);

                    exceptionPrefix = "Close";
                }
                finally
                {
                    // Close(true) runs whether or not UploadFile throws.
                    sftpConnection.Close(true);
                }

                exceptionPrefix = "Done";
            }
            catch (Exception ex)
            {
                // Only the messages of the caught exception and its direct inner exception are
                // carried over; the new Exception is thrown without an inner exception, so the
                // original object and its stack trace are dropped.
                string msg = $"Error in UploadSFTP function (hint: {exceptionPrefix}). [Exception: {ex.Message}]";
                if (ex.InnerException != null)
                {
                    msg += $" [{ex.InnerException.Message}]";
                }
                throw new Exception(msg);
            }
        }
    }
}
