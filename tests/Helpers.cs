using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

// Print jobs are told apart by what appears in cups-pdf's folder, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test PDFs written and read back by Ghostscript, and jobs caught in cups-pdf's output.
/// </summary>
static class Helpers
{
	public static readonly string PrintedFolder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");

	public static string Temp(string extension)
	{
		return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
	}

	public static string Run(string program, string arguments)
	{
		var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
		using (var process = Process.Start(info))
		{
			var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	/// <summary>
	/// A PDF with one page for each text.
	/// </summary>
	public static string MakePdf(params string[] pages)
	{
		var path = Temp(".pdf");
		var program = "/Helvetica findfont 24 scalefont setfont " + string.Concat(pages.Select(p => "72 700 moveto (" + p + ") show showpage "));
		Run("gs", "-q -sDEVICE=pdfwrite -o " + path + " -c \"" + program + "\"");
		return path;
	}

	public static string Text(string pdf)
	{
		return Run("gs", "-q -sDEVICE=txtwrite -o - " + pdf);
	}

	public static int PageCount(string pdf)
	{
		return int.Parse(Run("gs", "-q -dNODISPLAY -dNOSAFER -c \"(" + pdf + ") (r) file runpdfbegin pdfpagecount = quit\"").Trim());
	}

	/// <summary>
	/// Runs print and gives the PDFs that cups-pdf writes for its jobs, once the queue is empty.
	/// </summary>
	public static string[] Printed(Action print, int jobs = 1)
	{
		Directory.CreateDirectory(PrintedFolder);
		var before = Directory.GetFiles(PrintedFolder);
		print();
		for (var i = 0; i < 600; i++)
		{
			var added = Directory.GetFiles(PrintedFolder).Except(before).ToArray();
			if (added.Length >= jobs && Run("lpstat", "-o").Trim() == "")
			{
				return added;
			}
			Thread.Sleep(100);
		}
		throw new TimeoutException("No job came out of cups-pdf.");
	}
}
