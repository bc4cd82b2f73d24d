/*
 * Tests license checks, the main form's close buttons, the install-directory lookup and IniFile. A
 * LicenseKey must be 36 characters long, and a made-up code never passes AllGood, registered or
 * not. Registration is stored and cleared through LicenseManagerBase. IniFile is checked the same
 * way as ConfigurationFile, but its errors read "Line:1" and a missing path throws
 * SettingsException.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mellator.License;
using Microsoft.Win32;
using Xunit;

public class LicenseTests
{
	/// <summary>
	/// The code is 36 characters long. The cases at 510 are one character shorter and one longer.
	/// </summary>
	const string MadeUpCode = "0123456789ABCDEF0123456789ABCDEF0123";

	[Theory]
	[InlineData("0123456789ABCDEF0123456789ABCDEF012")]
	[InlineData("0123456789ABCDEF0123456789ABCDEF01234")]
	public void CodesOfTheWrongLengthAreRefused(string code)
	{
		Assert.Throws<LicenseKey.LicenseKeyException>(() => new LicenseKey(code));
	}

	[Fact]
	public void AMadeUpCodeIsNotGood()
	{
		Assert.False(new LicenseManager().AllGood(new LicenseKey(MadeUpCode)));
	}

	[Fact]
	public void RegistrationRoundTripsThroughTheIniFile()
	{
		string code, name;
		LicenseManagerBase.Register(MadeUpCode, "Jane Doe");
		LicenseManagerBase.Get(out code, out name);
		Assert.Equal(MadeUpCode, code);
		Assert.Equal("Jane Doe", name);
		Assert.False(new LicenseManager().AllGood());
		// After Unregister, Get gives empty strings, not nulls.
		LicenseManagerBase.Unregister();
		LicenseManagerBase.Get(out code, out name);
		Assert.Equal("", code);
		Assert.Equal("", name);
		Assert.False(new LicenseManager().AllGood());
	}

	[Theory]
	[InlineData("FindPage", "FindCloseButton")]
	[InlineData("ShareMorePage", "ShareCloseButton")]
	public void EachCloseButtonClosesTheMainWindow(string page, string button)
	{
		using (var form = new MainForm())
		{
			form.Show();
			((TabControl)form.Controls.Find("FindTabs", true)[0]).SelectedTab = (TabPage)form.Controls.Find(page, true)[0];
			Application.DoEvents();
			((Button)form.Controls.Find(button, true)[0]).PerformClick();
			Application.DoEvents();
			Assert.False(form.Visible);
			// Closing a form shown without ShowDialog disposes it, so the button must have closed
			// the window, not just hidden it.
			Assert.True(form.IsDisposed);
		}
	}

	[Fact]
	public void InstallDirectoryComesFromTheRegistry()
	{
		const string keyName = @"Software\Wrok\Sirv RTF .Net";
		// The false argument makes deletion of an absent key a no-op, so the test always starts
		// with no key and expects "".
		Registry.LocalMachine.DeleteSubKeyTree(keyName, false);
		Assert.Equal("", RegistryHelper.GetInstallDirectory());
		using (var key = Registry.LocalMachine.CreateSubKey(keyName))
		{
			key.SetValue("PATH", "/opt/rtf");
		}
		Assert.Equal("/opt/rtf", RegistryHelper.GetInstallDirectory());
		Registry.LocalMachine.DeleteSubKeyTree(keyName);
	}

	[Fact]
	public void IniFileRoundTripsTypedValues()
	{
		var ini = new IniFile();
		ini.SetPath(Helpers.Temp(".ini"));
		ini.SetValue("Main", "Name", "value");
		ini.SetValue("Main", "Count", 3);
		ini.SetValue("Other", "Ratio", 0.25);
		ini.Save();
		var loaded = new IniFile();
		loaded.SetPath(ini.GetPath());
		loaded.Load();
		Assert.Equal("value", loaded.GetValue("main", "NAME", "none"));
		Assert.Equal(3, loaded.GetInt("Main", "Count", 0));
		Assert.Equal(0.25, loaded.GetDouble("Other", "Ratio", 0));
		// Name holds "value", which does not parse as an int, so GetInt returns the default 9.
		Assert.Equal(9, loaded.GetInt("Main", "Name", 9));
		Assert.Equal("none", loaded.GetValue("Missing", "Name", "none"));
	}

	[Theory]
	[InlineData("[Main\nName=x")]
	[InlineData("[]\nName=x")]
	public void IniFileRefusesABadSectionHeader(string contents)
	{
		var ini = new IniFile();
		ini.SetPath(Helpers.Temp(".ini"));
		File.WriteAllText(ini.GetPath(), contents);
		Assert.Contains("Line:1", Assert.Throws<SettingsFormatException>(() => ini.Load()).Message);
	}

	[Fact]
	public void IniFileNeedsAnExistingFileName()
	{
		// With no path set, both Load and Save throw SettingsException. A path to a file that does
		// not exist gives FileNotFoundException instead.
		Assert.Throws<SettingsException>(() => new IniFile().Load());
		Assert.Throws<SettingsException>(() => new IniFile().Save());
		var ini = new IniFile();
		ini.SetPath(Helpers.Temp(".ini"));
		Assert.Throws<FileNotFoundException>(() => ini.Load());
	}
}
