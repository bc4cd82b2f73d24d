/*
 * Declares a COM-visible dual interface of printer and PDF utilities: printing, waiting for files,
 * merging, splitting, signing, encrypting and reading or writing INI values. Several members come
 * in families in which a later DispId repeats an earlier parameter list and appends more
 * parameters. Every parameter and return type is a string, number, boolean or array, which COM can
 * marshal without custom types.
 */
using System;
using System.Runtime.InteropServices;

namespace CysaVo.PdfWriter
{
  [ComVisible(true), Guid("C4A0A799-DC10-4CF3-97A6-38779EB4FE3F"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
  internal interface IPdfUtil
  {
    [DispId(1)]
    bool PrintFile(string fileName, string printerName);

    [DispId(2)]
    bool WaitForFile(string path, int timeoutMilliseconds);

    [DispId(3)]
    string GetPrinterAppFolder(string printerName);

    [DispId(4)]
    string GetPrinterVersion(string printerName);

    [DispId(5)]
    string DefaultPrinterName { get; }

    /// <summary>
    /// inputFileNames is a string array, which COM marshals as a SAFEARRAY; Merge2 below takes a
    /// single string in its place.
    /// </summary>
    [DispId(8)]
    void Merge(string[] inputFileNames, string outputFileName, string printerName, int timeoutMilliseconds);

    /// <summary>
    /// The result is typed object[], so late-bound and script callers receive an array of variants.
    /// </summary>
    [DispId(9)]
    object[] GetCompatiblePrinters();

    /// <summary>
    /// signLLX, signLLY, signRUX and signRUY are passed as floats alongside signPage and
    /// displaySignature; SignPdfEx and both thumbprint variants repeat this same group.
    /// </summary>
    [DispId(10)]
    void SignPdf(string printerName, string inputFileName, string outputFileName, string certificateFileName, string certificatePassword, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage);

    [DispId(11)]
    string EncryptSetting(string input);

    [DispId(12)]
    string DecryptSetting(string input);

    [DispId(13)]
    void PrintPdf(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds);

    /// <summary>
    /// Takes the same parameters as SignPdf, followed by the owner and user passwords, the
    /// encryption type and the eight allow flags that EncryptPdf also takes.
    /// </summary>
    [DispId(14)]
    void SignPdfEx(string printerName, string inputFileName, string outputFileName, string certificateFileName, string certificatePassword, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders);

    /// <summary>
    /// Identifies the certificate by thumbprint, store name and store location strings instead of a
    /// certificate file and password.
    /// </summary>
    [DispId(15)]
    void SignPdfByThumbprint(string printerName, string inputFileName, string outputFileName, string certificateThumbprint, string certificateStoreName, string certificateStoreLocation, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage);

    [DispId(16)]
    void SignPdfByThumbprintEx(string printerName, string inputFileName, string outputFileName, string certificateThumbprint, string certificateStoreName, string certificateStoreLocation, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders);

    [DispId(17)]
    void WriteIniString(string fileName, string sectionName, string valueName, string value);

    [DispId(18)]
    string ReadIniString(string fileName, string sectionName, string valueName, string defaultValue);

    [DispId(19)]
    void EncryptPdf(string printerName, string inputFileName, string outputFileName, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders);

    [DispId(20)]
    bool HasDistiller(string printerName, string distillerType);

    /// <summary>
    /// Unlike Merge, the input file names arrive as one string rather than an array; the other
    /// parameters match Merge.
    /// </summary>
    [DispId(21)]
    void Merge2(string inputFileNames, string outputFileName, string printerName, int timeoutMilliseconds);

    [DispId(22)]
    string GetWindowsDefaultPrinterName();

    [DispId(23)]
    bool AllowExecute(string printerName);

    /// <summary>
    /// Takes the same parameters as PrintPdf with a serial string appended; PrintPdfEx below
    /// instead appends pageWidth and pageHeight.
    /// </summary>
    [DispId(24)]
    void PrintPdf2(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds, string serial);

    [DispId(25)]
    void PrintPdfEx(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds, int pageWidth, int pageHeight);

    /// <summary>
    /// Unlike Merge, Split returns an int; its page range is given by firstPage and lastPage.
    /// </summary>
    [DispId(26)]
    int Split(string inputFileName, string outputFileName, int firstPage, int lastPage, string printerName, int timeoutMilliseconds);
  }
}
