// Stand-in for the type that MainForm names from a PDF-to-Word library that no registry serves;
// nothing calls into it, so it is a bare type.
namespace SautinSoft.PdfFocus
{
    public class CWordOptions
    {
        public enum eRenderMode
        {
        }
    }
}
