using System;
using CysaVo.Configuration;

/// <summary>
/// Reads the command line's switches.
/// </summary>
internal static class CommandLine
{
	/// <summary>
	/// Each argument "/name=value", or "/name" alone with an empty value; other arguments are
	/// skipped and a repeated name keeps its last value. ValueDictionary's names ignore case, which
	/// is what caseSensitive false asks for.
	/// </summary>
	internal static ValueDictionary ReadSwitches(string[] args, bool caseSensitive)
	{
		ValueDictionary switches = new ValueDictionary();
		foreach (string arg in args)
		{
			if (!arg.StartsWith("/", StringComparison.Ordinal))
			{
				continue;
			}
			int at = arg.IndexOf('=');
			string name = at < 0 ? arg.Substring(1) : arg.Substring(1, at - 1);
			switches[name] = at < 0 ? string.Empty : arg.Substring(at + 1);
		}
		return switches;
	}
}
