using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CysaVo.Configuration;
internal sealed class FileHashVerifier
{
	internal static string VerifyFileHash(string filePath, string key)
	{
		string result = n.cm(-1470686428);
		string text = filePath;
		string text2 = text;
		text = string.Concat(new string[]
		{
			text2,
			new FileInfo(filePath).Length.ToString(CultureInfo.InvariantCulture),
			n.cm(-1470686446)
		});
		text2 = FileHashVerifier.ComputeHash(text);
		bool flag = key != text2;
		if (flag)
		{
			throw new Exception(n.cm(-1470686463));
		}
		return result;
	}
	private static string ComputeHash(string stringToEncrypt)
	{
		SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new SHA1CryptoServiceProvider();
		byte[] bytes = Encoding.UTF8.GetBytes(stringToEncrypt);
		bytes = sHA1CryptoServiceProvider.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		foreach (byte b in bytes)
		{
			stringBuilder.Append(b.ToString(n.cm(-1470686231)).ToLower());
		}
		return stringBuilder.ToString();
	}
}
public sealed class PrinterHelper
{
	public static string ChoosePrinter(string printer, ref int from, ref int to)
	{
		PrintDocument document = new PrintDocument();
		if (!string.IsNullOrWhiteSpace(printer))
		{
			document.PrinterSettings.PrinterName = printer;
		}
		PrintDialog printDialog = new PrintDialog();
		printDialog.Document = document;
		printDialog.AllowPrintToFile = false;
		printDialog.AllowSomePages = true;
		printDialog.AllowCurrentPage = false;
		if (from > 0 || to > 0)
		{
			printDialog.PrinterSettings.PrintRange = PrintRange.SomePages;
			printDialog.PrinterSettings.FromPage = from;
			printDialog.PrinterSettings.ToPage = to > 0 ? to : printDialog.PrinterSettings.MaximumPage;
		}
		string result;
		if (printDialog.ShowDialog() == DialogResult.OK)
		{
			if (printDialog.PrinterSettings.PrintRange == PrintRange.SomePages)
			{
				from = printDialog.PrinterSettings.FromPage;
				to = printDialog.PrinterSettings.ToPage;
			}
			else
			{
				from = 0;
				to = 0;
			}
			result = document.PrinterSettings.PrinterName;
		}
		else
		{
			result = null;
		}
		printDialog.Dispose();
		document.Dispose();
		return result;
	}
	public static bool IsPrinterValid(string printer)
	{
		PrintDocument printDocument = new PrintDocument();
		printDocument.PrinterSettings.PrinterName = printer;
		return printDocument.PrinterSettings.IsValid;
	}
	public static string GetDefaultPrinter()
	{
		PrintDocument printDocument = new PrintDocument();
		return printDocument.PrinterSettings.PrinterName;
	}
}
internal static class Program
{
	[STAThread]
	private static int Main(string[] args)
	{
		ValueDictionary dictionary;
		string logFile = null;
		try
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			dictionary = CommandLine.ReadSwitches(args, false);
			if (dictionary.ContainsKey(n.cm(-1470686615)))
			{
				if (!dictionary.ContainsKey(n.cm(-1470686627)) || !dictionary.ContainsKey(n.cm(-1470686644)) || !dictionary.ContainsKey(n.cm(-1470686652)) || !dictionary.ContainsKey(n.cm(-1470686664)) || !dictionary.ContainsKey(n.cm(-1470686685)) || !dictionary.ContainsKey(n.cm(-1470686699)) || !dictionary.ContainsKey(n.cm(-1470686711)) || !dictionary.ContainsKey(n.cm(-1470686471)))
				{
					return 1;
				}
				logFile = dictionary[n.cm(-1470686627)];
				string separator = dictionary[n.cm(-1470686644)];
				string inputFiles = dictionary[n.cm(-1470686652)];
				string copiesDateTagName = dictionary[n.cm(-1470686664)];
				string dateTimePrintFormat = dictionary[n.cm(-1470686685)];
				string printer = dictionary[n.cm(-1470686699)];
				dictionary.TryGetValue(n.cm(-1470686486), out string printMethod);
				int copies;
				int.TryParse(dictionary[n.cm(-1470686711)], out copies);
				int from;
				int.TryParse(dictionary[n.cm(-1470686471)], out from);
				ImagePrinter.PrintFiles(inputFiles, copiesDateTagName, dateTimePrintFormat, printer, copies, from, printMethod, separator);
			}
		}
		catch (Exception ex)
		{
			string text = ex.Message;
			if (ex.InnerException != null)
			{
				text = text + Environment.NewLine + Environment.NewLine + ex.InnerException.Message;
			}
			if (!string.IsNullOrEmpty(logFile))
			{
				File.WriteAllText(logFile, text);
			}
			return 1;
		}
		return 0;
	}
}
namespace PrintUtil.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());
		public static Settings Default
		{
			get
			{
				return Settings.defaultInstance;
			}
		}
	}
}
