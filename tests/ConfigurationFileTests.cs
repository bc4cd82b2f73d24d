/*
 * Tests ConfigurationFile by writing an INI file to a temp path and loading it into a fresh
 * instance. The checks cover typed values inside and outside sections, case-insensitive lookups
 * and defaults for missing or wrongly typed entries. They also cover syntax errors that name the
 * bad line, and the exceptions thrown when FileName is missing or points at no file.
 */
using System.IO;
using CysaVo.Configuration;
using Xunit;

public class ConfigurationFileTests
{
	static string TempFile(string contents = null)
	{
		var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ini");
		if (contents != null)
		{
			File.WriteAllText(path, contents);
		}
		return path;
	}

	[Fact]
	public void SaveAndLoadRoundTripsTypedValuesInAndOutsideSections()
	{
		var file = new ConfigurationFile { FileName = TempFile() };
		// A null section puts the value outside any section; it is read back at 397 with "" as the
		// section.
		file.WriteSetting(null, "Top", "level");
		file.WriteSetting("Main", "Name", "a=b");
		file.WriteSetting("Main", "Count", 42);
		file.WriteSetting("Numbers", "Ratio", 2.5);
		file.Save();

		var loaded = new ConfigurationFile { FileName = file.FileName };
		loaded.Load();
		Assert.Equal("level", loaded.ReadSetting("", "top", "none"));
		Assert.Equal("a=b", loaded.ReadSetting("main", "Name", "none"));
		Assert.Equal(42, loaded.ReadSetting("Main", "Count", 0));
		Assert.Equal(2.5, loaded.ReadSetting("Numbers", "Ratio", 0.0));
		// Name holds "a=b", which is not an int, so the default 7 comes back.
		Assert.Equal(7, loaded.ReadSetting("Main", "Name", 7));
		Assert.Equal("none", loaded.ReadSetting("Missing", "Name", "none"));
		Assert.Equal(1.5, loaded.ReadSetting("Main", "Missing", 1.5));
	}

	[Theory]
	[InlineData("[Main\nName=x")]
	[InlineData("[]\nName=x")]
	public void LoadRefusesABadSectionHeader(string contents)
	{
		var file = new ConfigurationFile { FileName = TempFile(contents) };
		var error = Assert.Throws<FileSyntaxException>(() => file.Load());
		Assert.Contains("line 1", error.Message);
	}

	[Fact]
	public void LoadAndSaveNeedAnExistingFileName()
	{
		Assert.Throws<MissingPropertyException>(() => new ConfigurationFile().Load());
		Assert.Throws<MissingPropertyException>(() => new ConfigurationFile().Save());
		Assert.Throws<FileNotFoundException>(() => new ConfigurationFile { FileName = TempFile() }.Load());
	}
}
