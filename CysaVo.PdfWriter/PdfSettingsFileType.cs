/*
 * Five settings file kinds, implicitly numbered 0 through 4 in order.
 */
namespace CysaVo.PdfWriter
{
  public enum PdfSettingsFileType
  {
    Settings,
    User,
    RunOnce,
    Global,
    Defaults,
  }
}
