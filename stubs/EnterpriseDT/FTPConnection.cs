// Stand-in for the FTP client class of a library that no registry serves: only the members
// UploadUtility calls, handing the transfer on to FluentFTP.
using FluentFTP;

namespace EnterpriseDT.Net.Ftp
{
    public enum FileTransferProtocol
    {
        FTP,
        SFTP
    }

    public class FTPConnection
    {
        FtpClient client;

        public FileTransferProtocol Protocol { get; set; }
        public string ServerAddress { get; set; }
        public int ServerPort { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public void Connect()
        {
            client = new FtpClient(ServerAddress, UserName, Password, ServerPort);
            client.Connect();
        }

        public void UploadFile(string localPath, string remoteFile)
        {
            client.UploadFile(localPath, remoteFile, FtpRemoteExists.Overwrite);
        }

        public void Close(bool abort)
        {
            client.Disconnect();
            client.Dispose();
        }
    }
}
