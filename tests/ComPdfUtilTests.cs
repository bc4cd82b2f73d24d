/*
 * Runs ComPdfUtil against a live Linux setup: printer facts read from registry keys, merging and
 * splitting done through Ghostscript, printing caught as PDFs in cups-pdf's folder by
 * Helpers.Printed, and signing, encryption and settings checked by reading the outputs back with
 * independent tools. A signature is checked by cutting the signed byte ranges out of the file and
 * verifying the embedded CMS blob with BouncyCastle. An encrypted file is checked with PDFsharp,
 * or with Poppler where PDFsharp cannot read it. The tests share registry keys, the certificate
 * store and cups-pdf's folder, and they rely on Helpers turning off parallel runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using CysaVo.PdfWriter;
using Org.BouncyCastle.Cms;
using PdfSharp.Pdf.IO;
using Xunit;

public class ComPdfUtilTests
{
	/// <summary>
	/// xUnit builds a new class instance for each test, so no test sees another test's util.
	/// </summary>
	readonly ComPdfUtil util = new ComPdfUtil();
	/// <summary>
	/// The signing certificate with its private key is read from a data folder beside the test
	/// binaries.
	/// </summary>
	static readonly string Pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "signer.pfx");
	const string PfxPassword = "test-pass";

	[Fact]
	public void PrinterFactsComeFromTheRegistration()
	{
		var printers = util.GetCompatiblePrinters();
		Assert.Contains("CysaVoPDF", printers);
		Assert.DoesNotContain("Office", printers);
		Assert.Equal("CysaVoPDF", util.DefaultPrinterName);
		Assert.Equal("Office", util.GetWindowsDefaultPrinterName());
		Assert.Equal("/opt/CysaVoPDF", util.GetPrinterAppFolder("CysaVoPDF"));
		Assert.Equal("1.0", util.GetPrinterVersion("CysaVoPDF"));
		Assert.Equal("", util.GetPrinterAppFolder("Office"));
		// The name given here has spaces around it and different case, yet it must still match.
		Assert.True(util.HasDistiller("CysaVoPDF", " Ghostscript "));
		Assert.False(util.HasDistiller("CysaVoPDF", "pstill"));
		Assert.False(util.HasDistiller("Office", "ghostscript"));
		Assert.True(util.AllowExecute("CysaVoPDF"));
		Assert.False(util.AllowExecute("Office"));
		// This printer key holds AllowExecute as a DWORD 0, so the test shows that a zero value
		// refuses execution. The key is deleted again at the end of the test.
		const string forbidden = @"Software\CysaVo\PdfWriter\Printers\Forbidden";
		using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(forbidden))
		{
			key.SetValue("AllowExecute", 0, Microsoft.Win32.RegistryValueKind.DWord);
		}
		Assert.False(util.AllowExecute("Forbidden"));
		Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(forbidden);
	}

	[Fact]
	public void MergeKeepsThePagesOfEveryInputInOrder()
	{
		var output = Helpers.Temp(".pdf");
		// The inputs are joined by '|' into one string. The second PDF has two pages, so three
		// pages must come out in the order the inputs are given.
		util.Merge2(Helpers.MakePdf("First A") + "|" + Helpers.MakePdf("Second B", "Third C"), output, "CysaVoPDF", 60000);
		Assert.Matches("First A\\s+Second B\\s+Third C", Helpers.Text(output));
	}

	[Fact]
	public void SplitKeepsTheRangeAndCountsIt()
	{
		var output = Helpers.Temp(".pdf");
		// Pages 2 to 3 of four are kept, and the count returned is 3 - 2 + 1 = 2. The anchored
		// pattern rules out any page from outside the range.
		Assert.Equal(2, util.Split(Helpers.MakePdf("One", "Two", "Three", "Four"), output, 2, 3, "CysaVoPDF", 60000));
		Assert.Matches("^\\s*Two\\s+Three\\s*$", Helpers.Text(output));
	}

	[Fact]
	public void GhostscriptFailureSaysWhy()
	{
		// A missing input gets as far as running Ghostscript, which then fails. The "Office"
		// printer has no app folder, so for it Ghostscript cannot be found at all.
		var error = Assert.Throws<Exception>(() => util.Merge(new[] { "/no/such/input.pdf" }, Helpers.Temp(".pdf"), "CysaVoPDF", 60000));
		Assert.Contains("Ghostscript failed", error.Message);
		error = Assert.Throws<Exception>(() => util.Split(Helpers.MakePdf("One"), Helpers.Temp(".pdf"), 1, 1, "Office", 60000));
		Assert.Contains("Ghostscript was not found", error.Message);
	}

	[Fact]
	public void PrintFileSendsTheDocumentToTheQueue()
	{
		var input = Helpers.MakePdf("Printed by lp");
		var printed = Helpers.Printed(() => Assert.True(util.PrintFile(input, "CysaVoPDF"))).Single();
		// WaitForFile is true for a file that exists and false for a path that is never written,
		// even after a short 300 wait.
		Assert.True(util.WaitForFile(printed, 10000));
		Assert.Contains("Printed by lp", Helpers.Text(printed));
		Assert.False(util.WaitForFile(Helpers.Temp(".pdf"), 300));
	}

	[Fact]
	public void PrintPdfPrintsThePagesAsked()
	{
		var input = Helpers.MakePdf("One", "Two", "Three");
		var printed = Helpers.Printed(() => util.PrintPdf(input, "specific", "CysaVoPDF", "CysaVoPDF", false, 8, "Rendered", 72, true, 2, 3, 60000)).Single();
		Assert.True(util.WaitForFile(printed, 10000));
		Assert.Equal(2, Helpers.PageCount(printed));
		// Ghostscript's inkcov device prints four zero ink values for a blank page, so this check
		// fails if any printed page came out empty.
		Assert.DoesNotMatch("0\\.00000\\s+0\\.00000\\s+0\\.00000\\s+0\\.00000", Helpers.Run("gs", "-q -o - -sDEVICE=inkcov " + printed));
	}

	[Fact]
	public void SignedPdfVerifiesUntilItChanges()
	{
		var signed = Helpers.Temp(".pdf");
		util.SignPdf("CysaVoPDF", Helpers.MakePdf("Signed"), signed, Pfx, PfxPassword, "Approved", "tests", "here", true, 50, 50, 250, 100, 1);
		var bytes = File.ReadAllBytes(signed);
		Assert.True(SignatureVerifies(bytes));
		// Flipping the low bit of one byte near the start changes the first signed range, so the
		// digest no longer matches and verification must fail.
		bytes[100] ^= 1;
		Assert.False(SignatureVerifies(bytes));
	}

	[Fact]
	public void SignByThumbprintUsesTheStoredCertificate()
	{
		// The Exportable flag lets the private key be exported at 288. PersistKeySet keeps the key
		// set after loading.
		var certificate = new X509Certificate2(Pfx, PfxPassword, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
		// Mono's store keeps a certificate's private key apart, in a key container named by the
		// hash of its signature algorithm (SHA-256 here) over the certificate's signed part.
		var signedPart = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certificate).GetTbsCertificate();
		var container = BitConverter.ToString(SHA256.Create().ComputeHash(signedPart)).Replace("-", "");
		// The key is imported into the container named above and persisted there, so the store can
		// pair it with the certificate added below.
		var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = container });
		key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
		key.PersistKeyInCsp = true;
		var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
		store.Open(OpenFlags.ReadWrite);
		store.Add(certificate);
		store.Close();
		var signed = Helpers.Temp(".pdf");
		util.SignPdfByThumbprint("CysaVoPDF", Helpers.MakePdf("Signed"), signed, certificate.Thumbprint, "My", "CurrentUser", "Approved", "tests", "here", false, 0, 0, 0, 0, 1);
		Assert.True(SignatureVerifies(File.ReadAllBytes(signed)));
		// No certificate in the store has the thumbprint "00", so signing must throw.
		Assert.Throws<Exception>(() => util.SignPdfByThumbprint("CysaVoPDF", Helpers.MakePdf("Signed"), signed, "00", "My", "CurrentUser", "", "", "", false, 0, 0, 0, 0, 1));
	}

	[Theory]
	[InlineData("40")]
	[InlineData("128")]
	[InlineData("aes128")]
	[InlineData("AES256")]
	public void EncryptedPdfOpensOnlyWithItsPassword(string type)
	{
		var encrypted = Helpers.Temp(".pdf");
		util.EncryptPdf("CysaVoPDF", Helpers.MakePdf("Secret"), encrypted, "owner", "user", type, true, true, true, true, true, true, true, true);
		// Opening without a password must fail, and so must opening with a wrong one. The user
		// password opens the file and gives its single page.
		Assert.ThrowsAny<Exception>(() => PdfReader.Open(encrypted, PdfDocumentOpenMode.Import));
		Assert.ThrowsAny<Exception>(() => PdfReader.Open(encrypted, "wrong", PdfDocumentOpenMode.Import));
		using (var document = PdfReader.Open(encrypted, "user", PdfDocumentOpenMode.Import))
		{
			Assert.Equal(1, document.PageCount);
		}
	}

	[Fact]
	public void SignPdfExSignsAndEncrypts()
	{
		var output = Helpers.Temp(".pdf");
		util.SignPdfEx("CysaVoPDF", Helpers.MakePdf("Both"), output, Pfx, PfxPassword, "", "", "", false, 0, 0, 0, 0, 1, "owner", "user", "aes128", true, true, true, true, true, true, true, true);
		// Poppler reads it: PDFsharp cannot read back a signed file that it encrypted.
		Assert.Contains("Incorrect password", Helpers.Run("pdftotext", output + " -"));
		// Given the user password, Poppler reads the text and finds the signature valid, which
		// shows the file is both encrypted and signed.
		Assert.Contains("Both", Helpers.Run("pdftotext", "-upw user " + output + " -"));
		Assert.Contains("Signature is Valid", Helpers.Run("pdfsig", "-upw user " + output));
	}

	[Fact]
	public void SettingsAndIniValuesRoundTrip()
	{
		// The value holds '=' and a non-ASCII letter. Encryption must hide the plain text and give
		// it back unchanged.
		var encrypted = util.EncryptSetting("pass=word ä");
		Assert.DoesNotContain("word", encrypted);
		Assert.Equal("pass=word ä", util.DecryptSetting(encrypted));

		var ini = Helpers.Temp(".ini");
		// Before anything is written the file does not exist, so the default comes back.
		Assert.Equal("none", util.ReadIniString(ini, "Main", "Key", "none"));
		util.WriteIniString(ini, "Main", "Key", encrypted);
		util.WriteIniString(ini, "Other", "Key", "2");
		Assert.Equal(encrypted, util.ReadIniString(ini, "Main", "Key", "none"));
		// Section and key are given in other case here and still match.
		Assert.Equal("2", util.ReadIniString(ini, "other", "key", "none"));
		Assert.Equal("none", util.ReadIniString(ini, "Main", "Missing", "none"));
	}

	/// <summary>
	/// Checks the CMS signature over the byte ranges that the PDF's signature dictionary names.
	/// </summary>
	static bool SignatureVerifies(byte[] pdf)
	{
		// ISO-8859-1 maps each byte to exactly one char, so offsets in the text equal byte offsets
		// in pdf.
		var text = Encoding.GetEncoding("ISO-8859-1").GetString(pdf);
		// The four groups are start1, length1, start2 and length2. The code assumes start1 is 0
		// and takes the first length1 bytes.
		var range = Regex.Match(text, @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)\s*\]").Groups;
		int start2 = int.Parse(range[3].Value), length1 = int.Parse(range[2].Value);
		// The signed bytes are the whole file except the gap between the two ranges. That gap
		// holds the signature.
		var signedBytes = pdf.Take(length1).Concat(pdf.Skip(start2).Take(int.Parse(range[4].Value))).ToArray();
		// The gap is written as "<hex>", so the '<' at length1 and the '>' before start2 are
		// skipped. For example, [0 100 150 50] gives chars 101 to 148, which is 48 hex digits.
		var hex = text.Substring(length1 + 1, start2 - length1 - 2);
		var signature = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
		var cms = new CmsSignedData(new CmsProcessableByteArray(signedBytes), signature);
		// Single throws unless the file holds exactly one signer.
		var signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().Single();
		var certificate = cms.GetCertificates().EnumerateMatches(signer.SignerID).Single();
		try
		{
			return signer.Verify(certificate);
		}
		catch (CmsException)
		{
			// A CmsException raised while verifying counts as a failed signature, not as a test
			// error.
			return false;
		}
	}
}
