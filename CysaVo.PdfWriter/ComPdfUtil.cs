/*
 * Exposes PDF printing, merging, splitting, signing, encryption, INI access and printer queries to
 * COM clients by forwarding each call to the static PdfUtil class or to PdfInternal.Signature. The
 * class keeps no state of its own. Each method converts COM-friendly arguments into the types the
 * static helpers expect and then delegates. Options such as printer selection, encryption type and
 * distiller type arrive as strings and are mapped to enum members without regard to case, and text
 * that is not recognised falls back to a default member. Shorter overloads fill in defaults and
 * call their fuller Ex forms, and array results are widened to object arrays for the COM side.
 */
using System;
using System.Runtime.InteropServices;

namespace CysaVo.PdfWriter
{
    /// <summary>
    /// The fixed GUID and ProgId let COM clients create this class by name. AutoDual generates a
    /// class interface over its public members for both early-bound and late-bound callers, so
    /// adding, removing or reordering public members changes what those clients see.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("5ABD7DCC-9712-4B57-B818-F9332BC9CA2F")]
    [ProgId("CysaVo.PdfUtil")]
    [ComVisible(true)]
    public class ComPdfUtil : IPdfUtil
    {
        public bool PrintFile(string fileName, string printerName)
        {
            return PdfUtil.PrintFile(fileName, printerName);
        }

        public bool WaitForFile(string path, int timeoutMilliseconds)
        {
            return PdfUtil.WaitForFile(path, timeoutMilliseconds);
        }

        public string GetPrinterAppFolder(string printerName)
        {
            return PdfUtil.GetPrinterAppFolder(printerName);
        }

        public string GetPrinterVersion(string printerName)
        {
            return PdfUtil.GetPrinterVersion(printerName);
        }

        /// <summary>
        /// Read-only and not cached here, so each COM read fetches PdfUtil.DefaultPrinterName
        /// again.
        /// </summary>
        public string DefaultPrinterName
        {
            get
            {
                return PdfUtil.DefaultPrinterName;
            }
        }

        public void Merge(string[] inputFileNames, string outputFileName, string printerName, int timeoutMilliseconds)
        {
            // Copies the caller's names into a new array before delegating, so PdfUtil.Merge does
            // not receive the array object passed in from COM. A null element makes ToString throw
            // a NullReferenceException before any merge work starts.
            string[] inputFileNames2 = new string[inputFileNames.Length];
            for (int i = 0; i < inputFileNames.Length; i++)
            {
                inputFileNames2[i] = inputFileNames[i].ToString();
            }
            PdfUtil.Merge(inputFileNames2, outputFileName, printerName, timeoutMilliseconds);
        }

        public void Merge2(string inputFileNames, string outputFileName, string printerName, int timeoutMilliseconds)
        {
            // Takes the whole list as one pipe-separated string. For example, "a.pdf|b.pdf"
            // becomes two names, an empty string becomes one empty name, and a trailing pipe adds
            // an empty last entry.
            string[] arrInputFileNames = inputFileNames.Split('|');
            Merge(arrInputFileNames, outputFileName, printerName, timeoutMilliseconds);
        }

        public int Split(string inputFileName, string outputFileName, int firstPage, int lastPage, string printerName, int timeoutMilliseconds)
        {
            // Returns PdfUtil.Split's integer result unchanged.
            return PdfUtil.Split(inputFileName, outputFileName, firstPage, lastPage, printerName, timeoutMilliseconds);
        }

        public object[] GetCompatiblePrinters()
        {
            string[] names = PdfUtil.GetCompatiblePrinters();

            // Copies each name into an object array so the result crosses COM as an array of
            // variants rather than a typed string array. Order and count match PdfUtil's result.
            object[] l = new object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                l[i] = names[i];
            }

            return l;

        }

        public string EncryptSetting(string input)
        {
            return PdfUtil.EncryptSetting(input);
        }

        public string DecryptSetting(string input)
        {
            return PdfUtil.DecryptSetting(input);
        }

        public void PrintPdfEx(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds, int pageWidth, int pageHeight)
        {

            // Starts at UseDefault, so any text other than the three cases below selects the
            // default printer. For example, "Ask" lowers to "ask" and picks Ask, while "asking" or
            // " ask" stays UseDefault. A null printerSelection throws at ToLower.
            PdfUtil.PrinterSelection ps = PdfUtil.PrinterSelection.UseDefault;
            switch (printerSelection.ToLower())
            {
                case "usedefault":
                    ps = PdfUtil.PrinterSelection.UseDefault;
                    break;
                case "ask":
                    ps = PdfUtil.PrinterSelection.Ask;
                    break;
                case "specific":
                    ps = PdfUtil.PrinterSelection.Specific;
                    break;
            }

            PdfUtil.PrintPdf(pdfFileName, ps, printToPrinterName, pdfPrinterName, showProgress, bitsPerPixel, documentName, maxResolution, scaleToFit, firstPage, lastPage, timeoutMilliseconds, pageWidth, pageHeight);
        }

        public void PrintPdf(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds)
        {
            // Passes 0 for both page width and page height; PdfUtil.PrintPdf decides what zero
            // means.
            this.PrintPdfEx(pdfFileName, printerSelection, printToPrinterName, pdfPrinterName, showProgress, bitsPerPixel, documentName, maxResolution, scaleToFit, firstPage, lastPage, timeoutMilliseconds, 0, 0);
        }

        public void PrintPdf2(string pdfFileName, string printerSelection, string printToPrinterName, string pdfPrinterName, bool showProgress, int bitsPerPixel, string documentName, int maxResolution, bool scaleToFit, int firstPage, int lastPage, int timeoutMilliseconds, string serial)
        {
            // Repeats the mapping in PrintPdfEx, so a new selection value must be added to both
            // switches.
            PdfUtil.PrinterSelection ps = PdfUtil.PrinterSelection.UseDefault;
            switch (printerSelection.ToLower())
            {
                case "usedefault":
                    ps = PdfUtil.PrinterSelection.UseDefault;
                    break;
                case "ask":
                    ps = PdfUtil.PrinterSelection.Ask;
                    break;
                case "specific":
                    ps = PdfUtil.PrinterSelection.Specific;
                    break;
            }

            // Calls PdfUtil.PrintPdf2, which takes the serial string but no page width or height.
            PdfUtil.PrintPdf2(pdfFileName, ps, printToPrinterName, pdfPrinterName, showProgress, bitsPerPixel, documentName, maxResolution, scaleToFit, firstPage, lastPage, timeoutMilliseconds, serial);
        }

        public void SignPdf(string printerName, string inputFileName, string outputFileName, string certificateFileName, string certificatePassword, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage)
        {
            // Signs with no passwords and a null encryption type, which
            // GetEncryptionTypeFromString turns into None. Every permission flag is set to true.
            SignPdfEx(printerName, inputFileName, outputFileName, certificateFileName, certificatePassword, signReason, signContact, signLocation, displaySignature, signLLX, signLLY, signRUX, signRUY, signPage, null, null, null, true, true, true, true, true, true, true, true);
        }
        public void SignPdfEx(string printerName, string inputFileName, string outputFileName, string certificateFileName, string certificatePassword, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
        {
            // The conversion happens before the signing call, so an unknown encryption text
            // becomes None rather than raising an error.
            PdfUtil.EncryptionType encryption = GetEncryptionTypeFromString(encryptionType);
            PdfUtil.SignPdf(printerName, inputFileName, outputFileName, certificateFileName, certificatePassword, signReason, signContact, signLocation, displaySignature, signLLX, signLLY, signRUX, signRUY, signPage, ownerPassword, userPassword, encryption, allowAssembly, allowCopy, allowDegradedPrinting, allowFillIn, allowModifyAnnotations, allowModifyContents, allowPrinting, allowScreenReaders);
        }

        /// <summary>
        /// Null or empty text returns None early, so ToLower is never called on null here.
        /// </summary>
        private static PdfUtil.EncryptionType GetEncryptionTypeFromString(string encryptionType)
        {
            if (string.IsNullOrEmpty(encryptionType))
            {
                return PdfUtil.EncryptionType.None;
            }

            PdfUtil.EncryptionType encryption = PdfUtil.EncryptionType.None;
            string type = encryptionType.ToLower();
            // Only exact values match, and the text is not trimmed. For example, "AES128" lowers
            // to "aes128" and selects AES128bit, but "aes 128", " 128" or "256" fall through to
            // None without any error.
            switch (type)
            {
                case "40":
                    encryption = PdfUtil.EncryptionType.Standard40bit;
                    break;
                case "128":
                    encryption = PdfUtil.EncryptionType.Standard128bit;
                    break;
                case "aes128":
                    encryption = PdfUtil.EncryptionType.AES128bit;
                    break;
                case "aes256":
                    encryption = PdfUtil.EncryptionType.AES256bit;
                    break;
                default:
                    encryption = PdfUtil.EncryptionType.None;
                    break;
            }

            return encryption;
        }

        public void SignPdfByThumbprint(string printerName, string inputFileName, string outputFileName, string certificateThumbprint, string certificateStoreName, string certificateStoreLocation, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage)
        {
            // Uses the same defaults as SignPdf: null passwords, no encryption and all permissions
            // true. The certificate is named by thumbprint, store name and store location, and
            // those strings are passed on unparsed.
            SignPdfByThumbprintEx(printerName, inputFileName, outputFileName, certificateThumbprint, certificateStoreName, certificateStoreLocation, signReason, signContact, signLocation, displaySignature, signLLX, signLLY, signRUX, signRUY, signPage, null, null, null, true, true, true, true, true, true, true, true);
        }

        public void SignPdfByThumbprintEx(string printerName, string inputFileName, string outputFileName, string certificateThumbprint, string certificateStoreName, string certificateStoreLocation, string signReason, string signContact, string signLocation, bool displaySignature, float signLLX, float signLLY, float signRUX, float signRUY, int signPage, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
        {
            PdfUtil.EncryptionType encryption = GetEncryptionTypeFromString(encryptionType);
            // Signing by thumbprint goes to PdfInternal.Signature rather than to PdfUtil.
            PdfInternal.Signature.SignPdfByThumbprint(printerName, inputFileName, outputFileName, certificateThumbprint, certificateStoreName, certificateStoreLocation, signReason, signContact, signLocation, displaySignature, signLLX, signLLY, signRUX, signRUY, signPage, ownerPassword, userPassword, encryption, allowAssembly, allowCopy, allowDegradedPrinting, allowFillIn, allowModifyAnnotations, allowModifyContents, allowPrinting, allowScreenReaders);
        }

        public void EncryptPdf(string printerName, string inputFileName, string outputFileName, string ownerPassword, string userPassword, string encryptionType, bool allowAssembly, bool allowCopy, bool allowDegradedPrinting, bool allowFillIn, bool allowModifyAnnotations, bool allowModifyContents, bool allowPrinting, bool allowScreenReaders)
        {
            PdfUtil.EncryptionType encryption = GetEncryptionTypeFromString(encryptionType);
            // Uses the same encryption-type mapping as signing, so an unrecognised type string
            // reaches PdfInternal.Signature.EncryptPdf as None.
            PdfInternal.Signature.EncryptPdf(printerName, inputFileName, outputFileName, ownerPassword, userPassword, encryption, allowAssembly, allowCopy, allowDegradedPrinting, allowFillIn, allowModifyAnnotations, allowModifyContents, allowPrinting, allowScreenReaders);
        }

        public void WriteIniString(string fileName, string sectionName, string valueName, string value)
        {
            // Forwards the file, section, key and value unchanged to PdfUtil.WriteIniString.
            PdfUtil.WriteIniString(fileName, sectionName, valueName, value);
        }

        public string ReadIniString(string fileName, string sectionName, string valueName, string defaultValue)
        {
            // defaultValue is passed through, and PdfUtil.ReadIniString decides when it is
            // returned.
            return PdfUtil.ReadIniString(fileName, sectionName, valueName, defaultValue);
        }

        public bool HasDistiller(string printerName, string distillerType)
        {
            PdfUtil.DistillerType dt = PdfUtil.DistillerType.None;
            // Unlike the other mappings, this one trims as well as lowering case, so " Ghostscript
            // " matches Ghostscript. Unknown text, including "none", maps to None, and a null
            // distillerType throws at ToLower.
            switch (distillerType.ToLower().Trim())
            {
                case "ghostscript":
                    dt = PdfUtil.DistillerType.Ghostscript;
                    break;
                case "pstill":
                    dt = PdfUtil.DistillerType.PStill;
                    break;
                case "normalizer":
                    dt = PdfUtil.DistillerType.Normalizer;
                    break;
                default:
                    dt = PdfUtil.DistillerType.None;
                    break;

            }

            // The chosen enum member, possibly None, goes straight to PdfUtil.HasDistiller along
            // with the printer name.
            return PdfUtil.HasDistiller(printerName, dt);
        }

        public string GetWindowsDefaultPrinterName()
        {
            // Returns PdfUtil's answer unchanged; it is separate from the DefaultPrinterName
            // property above.
            return PdfUtil.GetWindowsDefaultPrinterName();
        }

        public bool AllowExecute(string printerName)
        {
            // Returns PdfUtil.AllowExecute's result for the named printer without changing it.
            return PdfUtil.AllowExecute(printerName);
        }

    }
}
