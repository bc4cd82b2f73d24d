using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;

/// <summary>
/// Prints image files, one print job a file.
/// </summary>
internal static class ImagePrinter
{
	/// <summary>
	/// Prints each file of inputFiles (split at separator) from page from on (1 = the first), with
	/// copies copies. A copiesDateTagName that is not empty goes on every page with the print time
	/// in dateTimePrintFormat. printMethod "dialog" asks for the printer and pages; any other prints
	/// directly to printer, or to the default printer when it is empty.
	/// </summary>
	internal static void PrintFiles(string inputFiles, string copiesDateTagName, string dateTimePrintFormat, string printer, int copies, int from, string printMethod, string separator)
	{
		string[] files = inputFiles.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string file in files)
		{
			if (!File.Exists(file))
			{
				throw new FileNotFoundException(string.Format("The file '{0}' to print does not exist.", file), file);
			}
		}
		int to = 0;
		if (string.Equals(printMethod, "dialog", StringComparison.OrdinalIgnoreCase))
		{
			// The dialog's range runs from page from to the last page of the longest file.
			foreach (string file in files)
			{
				using (Image image = Image.FromFile(file))
				{
					to = Math.Max(to, image.GetFrameCount(FrameDimension.Page));
				}
			}
			printer = PrinterHelper.ChoosePrinter(printer, ref from, ref to);
			if (printer == null)
			{
				return;
			}
		}
		else
		{
			if (string.IsNullOrEmpty(printer))
			{
				printer = PrinterHelper.GetDefaultPrinter();
			}
			if (!IsValid(printer))
			{
				throw new Exception(string.Format("The printer '{0}' is not valid.", printer));
			}
		}
		foreach (string file in files)
		{
			PrintImage(file, copiesDateTagName, dateTimePrintFormat, printer, Math.Max(copies, 1), Math.Max(from, 1), to);
		}
	}

	/// <summary>
	/// Mono throws NullReferenceException for a printer name that it does not know, where .NET
	/// calls the printer not valid.
	/// </summary>
	static bool IsValid(string printer)
	{
		try
		{
			return PrinterHelper.IsPrinterValid(printer);
		}
		catch (NullReferenceException)
		{
			return false;
		}
	}

	/// <summary>
	/// Each page of the image (a multi-page TIFF has several) is scaled to fit the margins.
	/// </summary>
	static void PrintImage(string file, string copiesDateTagName, string dateTimePrintFormat, string printer, int copies, int from, int to)
	{
		using (Image image = Image.FromFile(file))
		using (PrintDocument document = new PrintDocument())
		using (Font font = new Font(FontFamily.GenericSansSerif, 10))
		{
			int last = image.GetFrameCount(FrameDimension.Page);
			if (to > 0 && to < last)
			{
				last = to;
			}
			int page = from;
			document.DocumentName = Path.GetFileName(file);
			document.PrinterSettings.PrinterName = printer;
			document.PrinterSettings.Copies = (short)copies;
			document.PrintController = new StandardPrintController();
			document.PrintPage += (sender, e) =>
			{
				image.SelectActiveFrame(FrameDimension.Page, page - 1);
				Rectangle area = e.MarginBounds;
				float scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
				e.Graphics.DrawImage(image, area.X, area.Y, image.Width * scale, image.Height * scale);
				if (!string.IsNullOrEmpty(copiesDateTagName))
				{
					string stamp = copiesDateTagName + " " + DateTime.Now.ToString(dateTimePrintFormat);
					e.Graphics.DrawString(stamp, font, Brushes.Black, area.X, area.Y - font.GetHeight(e.Graphics) - 5);
				}
				page++;
				e.HasMorePages = page <= last;
			};
			if (from <= last)
			{
				document.Print();
			}
		}
	}
}
