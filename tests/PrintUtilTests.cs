/*
 * Runs PrintUtil.exe under mono as a separate process, passing switches named by numbers, and
 * checks its exit code, its log and the jobs that reach cups-pdf. A run that succeeds exits with 0
 * and prints each file as stamped pages. A missing switch, a missing file or an unknown printer
 * exits with 1, and the last two write the reason to the log. One test instead calls
 * PrinterHelper.ChoosePrinter directly and closes its dialog with a timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Runs PrintUtil.exe as its users do; its switches are named by the hidden strings' numbers.
/// </summary>
public class PrintUtilTests
{
	readonly string log = Helpers.Temp(".log");

	/// <summary>
	/// Ghostscript renders the text into a PNG at 50 dpi.
	/// </summary>
	static string Image(string text)
	{
		var path = Helpers.Temp(".png");
		Helpers.Run("gs", "-q -sDEVICE=png16m -r50 -o " + path + " -c \"/Helvetica findfont 40 scalefont setfont 72 600 moveto (" + text + ") show showpage\"");
		return path;
	}

	/// <summary>
	/// The files are passed as one '|'-separated string, and the log path is this test's own temp
	/// file.
	/// </summary>
	int PrintUtil(string files, string printer)
	{
		var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintUtil.exe");
		var args = $"\"{exe}\" /-1470686615 \"/-1470686627={log}\" \"/-1470686644=|\" \"/-1470686652={files}\" \"/-1470686664=Copy tag\" \"/-1470686685=yyyy-MM-dd\" \"/-1470686699={printer}\" /-1470686711=2 /-1470686471=1";
		using (var process = System.Diagnostics.Process.Start("mono", args))
		{
			process.WaitForExit();
			return process.ExitCode;
		}
	}

	[Fact]
	public void PrintsEachFileWithItsCopiesTagAndDate()
	{
		// Two images must give two jobs, each two pages long. The stamp, made of the tag and
		// today's date in the given format, must appear on exactly two lines of each job.
		var printed = Helpers.Printed(() => Assert.Equal(0, PrintUtil(Image("First image") + "|" + Image("Second image"), "CysaVoPDF")), 2);
		Assert.Equal(new[] { 2, 2 }, printed.Select(Helpers.PageCount));
		var stamp = "Copy tag " + DateTime.Now.ToString("yyyy-MM-dd");
		Assert.All(printed, pdf => Assert.Equal(2, Helpers.Text(pdf).Split('\n').Count(line => line.Contains(stamp))));
	}

	[Fact]
	public void ThePrintDialogOpensForAFirstPageWithoutALastOne()
	{
		// A first page of 1 with a last page of 0 is the case under test.
		int from = 1, to = 0;
		using (var timer = new Timer { Interval = 500 })
		{
			// The timer stops itself so that it clicks only once, then presses the accept button
			// of the form opened last, which is the dialog.
			timer.Tick += (sender, e) =>
			{
				timer.Stop();
				((Button)Application.OpenForms[Application.OpenForms.Count - 1].AcceptButton).PerformClick();
			};
			timer.Start();
			Assert.NotNull(PrinterHelper.ChoosePrinter("CysaVoPDF", ref from, ref to));
		}
		Assert.Equal(1, from);
	}

	[Fact]
	public void AMissingRequiredSwitchEndsInExitCodeOne()
	{
		var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintUtil.exe");
		// Only two switches are given, so required ones are missing and the run must end with code
		// 1.
		using (var process = System.Diagnostics.Process.Start("mono", $"\"{exe}\" /-1470686615 \"/-1470686627={log}\""))
		{
			process.WaitForExit();
			Assert.Equal(1, process.ExitCode);
		}
	}

	[Theory]
	[InlineData("/no/such/image.png", "CysaVoPDF", "'/no/such/image.png'")]
	[InlineData(null, "NoSuchPrinter", "'NoSuchPrinter' is not valid")]
	public void AnErrorGoesToTheLog(string file, string printer, string reason)
	{
		// A null file means a real image is sent to a printer that does not exist. Either way the
		// run fails and the log names the cause.
		Assert.Equal(1, PrintUtil(file ?? Image("Unprinted"), printer));
		Assert.Contains(reason, File.ReadAllText(log));
	}
}
