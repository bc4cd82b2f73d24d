using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using CysaVo.PdfWriter;
using Xunit;

/// <summary>
/// Uploads to the servers that tests/servers/start.sh runs on 127.0.0.1.
/// </summary>
public class UploadUtilityTests
{
	/// <summary>
	/// The account both servers accept. The FTP server stores uploads under Servers, and SFTP
	/// uploads land in SshHome.
	/// </summary>
	const string User = "cysavo", Password = "cysavo-pass";
	const string Servers = "/tmp/cysavo-servers/";
	const string SshHome = "/home/cysavo/";
	readonly UploadUtility upload = new UploadUtility();
	/// <summary>
	/// Each test instance gets a fresh random name, so a file left by one test cannot satisfy
	/// another test's check.
	/// </summary>
	readonly string remoteName = Path.GetRandomFileName();
	readonly string local = Helpers.Temp(".txt");

	public UploadUtilityTests()
	{
		File.WriteAllText(local, "upload " + remoteName);
	}

	/// <summary>
	/// The second argument stays null here; only the HTTP test fills it, with a URL and no host.
	/// </summary>
	void Sftp(string validation, string knownHosts, string authentication, string keyFile, string keyPassword)
	{
		upload.UploadFile("sftp", null, "127.0.0.1", 2222, User, Password, local, remoteName, validation, knownHosts, authentication, keyFile, keyPassword);
	}

	[Fact]
	public void FtpUploadArrives()
	{
		// The five trailing empty strings are the SFTP-only options, unused for FTP.
		upload.UploadFile("ftp", null, "127.0.0.1", 2121, User, Password, local, remoteName, "", "", "", "", "");
		Assert.Equal(File.ReadAllText(local), File.ReadAllText(Servers + "ftp/" + remoteName));
	}

	[Fact]
	public void SftpUploadWithPasswordArrives()
	{
		Sftp("none", "", "password", "", "");
		Assert.Equal(File.ReadAllText(local), File.ReadAllText(SshHome + remoteName));
	}

	[Fact]
	public void SftpUploadWithKeyToAKnownHostArrives()
	{
		// Known hosts are given as "host|public key file". Automatic validation accepts only a
		// listed key, and the login uses the private key with an empty passphrase.
		Sftp("Automatic", "127.0.0.1|" + Servers + "ssh/host_key.pub", "PublicKey", Servers + "ssh/id_ed25519", "");
		Assert.Equal(File.ReadAllText(local), File.ReadAllText(SshHome + remoteName));
	}

	[Theory]
	[InlineData("automatic")]
	[InlineData("")]
	public void SftpRefusesAHostKeyThatDiffersFromTheKnownOne(string validation)
	{
		// The listed key differs from the server's. Both lower-case "automatic" and an empty value
		// must refuse it, so an empty value does not turn validation off, and no file may arrive.
		var error = Assert.Throws<Exception>(() => Sftp(validation, "127.0.0.1|" + Servers + "ssh/other_host_key.pub", "password", "", ""));
		Assert.Contains("hint: Connect", error.Message);
		Assert.False(File.Exists(SshHome + remoteName));
	}

	[Theory]
	[InlineData("strict", "password", "Unknown server validation type 'strict'")]
	[InlineData("none", "kerberos", "Unknown authentication type 'kerberos'")]
	public void SftpRefusesUnknownTypes(string validation, string authentication, string message)
	{
		// Each unknown type must be named in the message, in the case it was given.
		Assert.Contains(message, Assert.Throws<Exception>(() => Sftp(validation, "", authentication, "", "")).Message);
	}

	[Theory]
	[InlineData("ftps", "Unsupported upload protocol 'FTPS'.")]
	[InlineData("gopher", "Unknown upload protocol 'GOPHER'.")]
	public void UploadRefusesOtherProtocols(string protocol, string message)
	{
		// Protocol names come back upper-cased. FTPS is known but unsupported, while GOPHER is not
		// known at all.
		var error = Assert.Throws<Exception>(() => upload.UploadFile(protocol, null, "127.0.0.1", 0, User, Password, local, remoteName, "", "", "", "", ""));
		Assert.Equal(message, error.Message);
	}

	[Fact]
	public void UploadRefusesAMissingLocalFile()
	{
		// The missing local file must be reported, with its path, before any transfer.
		var error = Assert.Throws<Exception>(() => upload.UploadFile("ftp", null, "127.0.0.1", 2121, User, Password, "/no/such/file", remoteName, "", "", "", "", ""));
		Assert.Contains("'/no/such/file' does not exist", error.Message);
	}

	/// <summary>
	/// Posts to a listener on 127.0.0.1 that answers with the status given and gives back the body.
	/// </summary>
	string Http(HttpStatusCode status)
	{
		// Next's upper bound is exclusive, so the port lies between 20000 and 39999.
		var port = new Random().Next(20000, 40000);
		var url = $"http://127.0.0.1:{port}/upload/";
		using (var listener = new HttpListener())
		{
			listener.Prefixes.Add(url);
			listener.Start();
			// The listener answers a single request on a background task and hands back its body.
			// Reading Result waits until that request has been served.
			var received = Task.Run(() =>
			{
				var context = listener.GetContext();
				var body = new StreamReader(context.Request.InputStream).ReadToEnd();
				context.Response.StatusCode = (int)status;
				context.Response.Close();
				return body;
			});
			upload.UploadFile("http", url, null, 0, "", "", local, null, "", "", "", "", "");
			return received.Result;
		}
	}

	[Fact]
	public void HttpUploadPostsTheFile()
	{
		Assert.Contains(File.ReadAllText(local), Http(HttpStatusCode.OK));
	}

	[Fact]
	public void HttpErrorStatusGivesItsCode()
	{
		// A 403 answer must make UploadFile throw, with the code and its reason phrase in the
		// message.
		var error = Assert.Throws<Exception>(() => Http(HttpStatusCode.Forbidden));
		Assert.Contains("Response 403: Forbidden", error.Message);
	}
}
