/*
 * Declares a COM-visible dual interface for loading, writing and removing settings, either by
 * printer or by an explicit file name, and for getting and setting single values by config name.
 */
using System;
using System.Runtime.InteropServices;

namespace CysaVo.PdfWriter
{
  [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("5B95AA29-78B2-41D1-B743-DD26FFF861EA")]
  internal interface IPdfSettings
  {
    [DispId(1)]
    string Version { get; }

    [DispId(2)]
    void Init();

    /// <summary>
    /// GetSettingsFilePath takes the same isRunOnce flag and returns a path string for either
    /// value.
    /// </summary>
    [DispId(10)]
    void LoadSettings(bool isRunOnce);

    [DispId(11)]
    void WriteSettings(bool isRunOnce);

    [DispId(12)]
    void RemoveSettings(bool isRunOnce);

    [DispId(13)]
    void LoadSettingsFile(string fileName);

    [DispId(14)]
    void WriteSettingsFile(string fileName);

    [DispId(15)]
    void RemoveSettingsFile(string fileName);

    [DispId(20)]
    string GetValue(string configName);

    [DispId(21)]
    void SetValue(string configName, string configValue);

    /// <summary>
    /// PrinterName is the only read-write property here; Version and PrinterVersion are read-only.
    /// </summary>
    [DispId(30)]
    string PrinterName { get; set; }

    [DispId(40)]
    string GetSettingsFilePath(bool isRunOnce);

    [DispId(41)]
    string GetSettingsFilePathEx(string settingsFileType);

    [DispId(42)]
    string GetSettingsFilePathEx2(string settingsFileType, string documentName);

    [DispId(43)]
    string PrinterVersion { get; }
  }
}
