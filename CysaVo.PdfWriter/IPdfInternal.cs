/*
 * Declares a COM-visible dual interface, so a COM client can call its members through the vtable
 * or late-bound through IDispatch, where each call is matched by its DispId. Most members take a
 * printer name or folder and return strings, booleans, integers or out parameters, all types that
 * marshal directly to COM.
 */
using System;
using System.Runtime.InteropServices;

namespace CysaVo.PdfWriter
{
  /// <summary>
  /// The Guid is the interface identifier that COM clients bind to, so changing it breaks clients
  /// built against the old one.
  /// </summary>
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("DB4FECB9-3223-45B3-8447-F783CD20227A")]
  internal interface IPdfInternal
  {
    /// <summary>
    /// Late-bound callers find members by these numbers, so each DispId must stay unique within the
    /// interface and unchanged once clients use it.
    /// </summary>
    [DispId(6)]
    bool GetGhostscriptExecutable(string printerApplicationFolder, out string executablePath, out int majorVersion, out int minorVersion);

    [DispId(7)]
    void Superimpose(string inputFileName, string outputFileName, string superimposeFileName, string layer, string printerName, string sessionId, string workPath, int timeoutMilliseconds);

    [DispId(11)]
    string SuperimposeSLang(string superimposeFileName, string layer, int pageCount);

    [DispId(12)]
    string DetectConverter(string printerName);

    /// <summary>
    /// Width and height come back as out parameters, which COM passes to the caller by reference.
    /// </summary>
    [DispId(13)]
    void CreateWatermark(string watermarkText, string fontName, float fontSize, string fontHtmlColor, float outlineWidth, string outputFileName, string printerName, string tempPath, out double width, out double height);

    [DispId(14)]
    string WatermarkSLang(string watermarkFileName, string layer, double watermarkAngle, string angleType, double stampWidth, double stampHeight, string horizontalPosition, string verticalPosition, double horizontalAdjustment, double verticalAdjustment);

    [DispId(15)]
    string GetPStillExecutable(string printerName);

    [DispId(16)]
    void PostscriptToText(string printerName, string tempFolder, string input, string output);

    [DispId(17)]
    void PdfToImages(string printerName, string inputFileName, string outputFileName, string imageFormat, int dpi, bool antialias);

    [DispId(18)]
    bool HasPStill(string printerName);

    [DispId(19)]
    bool HasNormalizer(string printerName);

    [DispId(20)]
    string UtcTimestamp { get; }

    [DispId(21)]
    string GetUserTempFolder(string printerName);

    [DispId(22)]
    string NowMacro(string macro);

    [DispId(23)]
    string TicksMacro(string macro);

    [DispId(24)]
    string CounterMacro(string macro, string printerName);

    [DispId(25)]
    int Execute(string fileName, string arguments, bool useShellExecute, bool createNoWindow, string workingDirectory, string windowStyle, bool waitForExit, string priorityClass);

    [DispId(27)]
    bool GetPdfToPsExecutable(string printerApplicationFolder, out string executablePath, out int majorVersion, out int minorVersion);

    [DispId(28)]
    bool HasPdfPowerTool(string printerName);

    [DispId(29)]
    bool HasGhostscript(string printerName);
  }
}
