using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf.Security;
using PdfSharp.Pdf.Signatures;

namespace CysaVo.PdfWriter
{
    public class PdfInternal
    {
        /// <summary>
        /// One path signs and encrypts PDFs for SignPdf, SignPdfByThumbprint and EncryptPdf.
        /// </summary>
        public static class Signature
        {
            static Signature()
            {
                if (GlobalFontSettings.FontResolver == null && PdfUtil.IsUnix)
                {
                    GlobalFontSettings.FontResolver = new FontconfigResolver();
                }
            }

            /// <summary>
            /// Gives PDFsharp the font file that fontconfig picks for a family, such as the
            /// Verdana of the signature's appearance, where no Windows fonts are.
            /// </summary>
            class FontconfigResolver : IFontResolver
            {
                public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
                {
                    return new FontResolverInfo(familyName + (bold ? ":bold" : "") + (italic ? ":italic" : ""));
                }

                public byte[] GetFont(string faceName)
                {
                    ProcessStartInfo info = new ProcessStartInfo("fc-match", "-f %{file} \"" + faceName + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
                    using (Process process = Process.Start(info))
                    {
                        return File.ReadAllBytes(process.StandardOutput.ReadToEnd());
                    }
                }
            }

            /// <summary>
            /// Makes the detached PKCS#7 (CMS) signature that PDFsharp embeds.
            /// </summary>
            internal class Signer : IDigitalSigner
            {
                readonly AsymmetricKeyParameter key;
                readonly Org.BouncyCastle.X509.X509Certificate[] chain;

                Signer(AsymmetricKeyParameter key, Org.BouncyCastle.X509.X509Certificate[] chain)
                {
                    this.key = key;
                    this.chain = chain;
                }

                internal static Signer FromPkcs12(string certificateFileName, string certificatePassword)
                {
                    Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                    using (FileStream input = File.OpenRead(certificateFileName))
                    {
                        store.Load(input, (certificatePassword ?? "").ToCharArray());
                    }
                    string alias = store.Aliases.FirstOrDefault(store.IsKeyEntry);
                    if (alias == null)
                    {
                        throw new Exception($"The certificate file '{certificateFileName}' holds no private key.");
                    }
                    return new Signer(store.GetKey(alias).Key, store.GetCertificateChain(alias).Select(c => c.Certificate).ToArray());
                }

                internal static Signer FromCertificate(X509Certificate2 certificate)
                {
                    if (!certificate.HasPrivateKey)
                    {
                        throw new Exception($"The certificate '{certificate.Subject}' has no private key.");
                    }
                    return new Signer(DotNetUtilities.GetKeyPair(certificate.PrivateKey).Private, new[] { DotNetUtilities.FromX509Certificate(certificate) });
                }

                public string CertificateName
                {
                    get
                    {
                        return chain[0].SubjectDN.ToString();
                    }
                }

                public Task<int> GetSignatureSizeAsync()
                {
                    return Task.FromResult(8192 + chain.Sum(c => c.GetEncoded().Length));
                }

                public Task<byte[]> GetSignatureAsync(Stream stream)
                {
                    // Read by hand from the start: Mono's CopyTo asks CanSeek, which PDFsharp's ranged
                    // stream refuses.
                    stream.Position = 0;
                    MemoryStream content = new MemoryStream();
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        content.Write(buffer, 0, read);
                    }
                    CmsSignedDataGenerator generator = new CmsSignedDataGenerator();
                    generator.AddSigner(key, chain[0], CmsSignedGenerator.DigestSha256);
                    generator.AddCertificates(CollectionUtilities.CreateStore(chain));
                    return Task.FromResult(generator.Generate(new CmsProcessableByteArray(content.ToArray()), false).GetEncoded());
                }
            }

            public static void SignPdfByThumbprint(string printerName, string inputFileName, string outputFileName, string certificateThumbprint, string certificateStoreName, string certificateStoreLocation, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, PdfUtil.EncryptionType encryption, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
            {
                StoreLocation location = (StoreLocation)Enum.Parse(typeof(StoreLocation), certificateStoreLocation, true);
                X509Store store = new X509Store(certificateStoreName, location);
                store.Open(OpenFlags.ReadOnly);
                try
                {
                    X509Certificate2Collection found = store.Certificates.Find(X509FindType.FindByThumbprint, certificateThumbprint, false);
                    if (found.Count == 0)
                    {
                        throw new Exception($"No certificate with thumbprint '{certificateThumbprint}' is in the store {certificateStoreLocation}\\{certificateStoreName}.");
                    }
                    Save(inputFileName, outputFileName, Signer.FromCertificate(found[0]), signReason, signContact, signLocation, displaySignature, signLLX, signLLY, signRUX, signRUY, signPage, ownerPassword, userPassword, encryption, allowAssembly, allowCopy, allowDegradedPrinting, allowFillIn, allowModifyAnnotations, allowModifyContents, allowPrinting, allowScreenReaders);
                }
                finally
                {
                    store.Close();
                }
            }

            public static void EncryptPdf(string printerName, string inputFileName, string outputFileName, string ownerPassword, string userPassword, PdfUtil.EncryptionType encryption, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
            {
                Save(inputFileName, outputFileName, null, null, null, null, false, 0, 0, 0, 0, 0, ownerPassword, userPassword, encryption, allowAssembly, allowCopy, allowDegradedPrinting, allowFillIn, allowModifyAnnotations, allowModifyContents, allowPrinting, allowScreenReaders);
            }

            /// <summary>
            /// Signs with the signer, if any, with a visible box on page signPage (1 = the first)
            /// when displaySignature, then encrypts when the encryption is not None. PDFsharp
            /// always grants extraction for accessibility (deprecated in PDF 2.0), whatever
            /// allowScreenReaders says.
            /// </summary>
            internal static void Save(string inputFileName, string outputFileName, Signer signer, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, PdfUtil.EncryptionType encryption, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
            {
                using (PdfDocument document = PdfReader.Open(inputFileName, PdfDocumentOpenMode.Modify))
                {
                    if (signer != null)
                    {
                        DigitalSignatureOptions options = new DigitalSignatureOptions
                        {
                            Reason = signReason,
                            ContactInfo = signContact,
                            Location = signLocation,
                            PageIndex = Math.Max(signPage - 1, 0),
                            Rectangle = displaySignature ? new XRect(signLLX, signLLY, signRUX - signLLX, signRUY - signLLY) : new XRect(0, 0, 0, 0)
                        };
                        DigitalSignatureHandler.ForDocument(document, signer, options);
                    }
                    if (encryption != PdfUtil.EncryptionType.None)
                    {
                        PdfSecuritySettings security = document.SecuritySettings;
                        security.OwnerPassword = ownerPassword;
                        security.UserPassword = userPassword;
                        security.PermitAssembleDocument = allowAssembly;
                        security.PermitExtractContent = allowCopy;
                        security.PermitPrint = allowPrinting || allowDegradedPrinting;
                        security.PermitFullQualityPrint = allowPrinting;
                        security.PermitFormsFill = allowFillIn;
                        security.PermitAnnotations = allowModifyAnnotations;
                        security.PermitModifyDocument = allowModifyContents;
                        switch (encryption)
                        {
                            case PdfUtil.EncryptionType.Standard40bit:
                                document.SecurityHandler.SetEncryption(PdfDefaultEncryption.V1);
                                break;
                            case PdfUtil.EncryptionType.Standard128bit:
                                document.SecurityHandler.SetEncryption(PdfDefaultEncryption.V2With128Bits);
                                break;
                            case PdfUtil.EncryptionType.AES128bit:
                                document.SecurityHandler.SetEncryption(PdfDefaultEncryption.V4UsingAES);
                                break;
                            case PdfUtil.EncryptionType.AES256bit:
                                document.SecurityHandler.SetEncryption(PdfDefaultEncryption.V5);
                                break;
                        }
                    }
                    document.Save(outputFileName);
                }
            }
        }
    }
}
