/*
 * Keeps INI-style settings in memory as top-level name/value pairs plus named sections, and moves
 * them to and from a text file. Callers set FileName, and optionally Encoding, then call Load to
 * parse the file into the two shared dictionaries. The typed WriteSetting and ReadSetting
 * overloads change or query entries, and Save writes everything back. Numbers pass through
 * invariant-culture strings, so every value is held as text. Load merges into whatever is already
 * held, so call Clear first for a fresh read.
 */
namespace CysaVo.Configuration {
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using System.Threading;

	public class ConfigurationFile {
		private string _FileName;
		private ValueDictionary _Values = new ValueDictionary();
		private SectionDictionary _Sections = new SectionDictionary();
		private Encoding _Encoding;
		/// <summary>
		/// Save uses this when Encoding is null; Load does not use it.
		/// </summary>
		private Encoding _DefaultEncoding = Encoding.Unicode;

		public string FileName {
			get {
				return _FileName;
			}
			set {
				_FileName = value;
			}
		}

		public ValueDictionary Values {
			get {
				return _Values;
			}
		}

		public SectionDictionary Sections {
			get {
				return _Sections;
			}
		}

		public Encoding Encoding {
			get {
				return _Encoding;
			}
			set {
				_Encoding = value;
			}
		}

		/// <summary>
		/// A null or empty section targets the top-level values. A missing section is created, and
		/// an existing name is overwritten.
		/// </summary>
		public void WriteSetting(string section, string name, string value) {
			ValueDictionary values;
			if (string.IsNullOrEmpty(section)) {
				values = _Values;
			} else {
				if (!_Sections.ContainsKey(section)) {
					_Sections.Add(section, new ValueDictionary());
				}
				values = _Sections[section];
			}
			if (!values.ContainsKey(name)) {
				values.Add(name, value);
			} else {
				values[name] = value;
			}
		}

		public void WriteSetting(string section, string name, int value) {
			// Invariant culture keeps the text parseable by the matching ReadSetting overload on
			// any machine, for example 1.5 is stored as "1.5" rather than "1,5".
			WriteSetting(section, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteSetting(string section, string name, double value) {
			WriteSetting(section, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public string ReadSetting(string section, string name, string defaultValue) {
			ValueDictionary values;
			if (string.IsNullOrEmpty(section)) {
				values = _Values;
			} else {
				if (!_Sections.ContainsKey(section)) {
					return defaultValue;
				}
				values = _Sections[section];
			}
			if (!values.ContainsKey(name)) {
				return defaultValue;
			}
			return values[name];
		}

		public int ReadSetting(string section, string name, int defaultValue) {
			int value;
			// Passing null as the default means a null result stands for "not found". A bare name
			// with no '=' also reads back as null, so it returns defaultValue too.
			var svalue = ReadSetting(section, name, (string)null);
			if (svalue == null) {
				return defaultValue;
			}
			// Text that does not parse, such as "abc" or "1.5", falls back to defaultValue rather
			// than throwing.
			if (int.TryParse(svalue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				return value;
			}
			return defaultValue;
		}

		public double ReadSetting(string section, string name, double defaultValue) {
			double value;
			var svalue = ReadSetting(section, name, (string)null);
			if (svalue == null) {
				return defaultValue;
			}
			if (double.TryParse(svalue, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
				return value;
			}
			return defaultValue;
		}

		public void Load() {
			if (string.IsNullOrEmpty(_FileName)) {
				throw new MissingPropertyException("You must set the FilePath property before you try to load the ini file.");
			}
			if (!File.Exists(_FileName)) {
				throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, "The ini file '{0}' does not exist.", _FileName));
			}
			string contents = "";
			var keepTrying = false;
			var tryCount = 0;
			do {
				try {
					if (_Encoding != null) {
						contents = File.ReadAllText(_FileName, _Encoding);
					} else {
						// Without an explicit encoding, ReadAllText detects a byte order mark and
						// otherwise reads UTF-8.
						contents = File.ReadAllText(_FileName);
					}
					keepTrying = false;
				} catch (IOException) {
					// The first try plus 101 retries makes 102 attempts, with about 10 ms between
					// them, before the IOException is rethrown.
					if (tryCount > 100) {
						throw;
					}
					tryCount++;
					keepTrying = true;
					Thread.Sleep(10);
				}
			} while (keepTrying);
			var lineNumber = 0;
			var lines = contents.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
			string trimmed;
			// Entries that appear before any section header land in the top-level values.
			ValueDictionary values = _Values;
			foreach (var line in lines) {
				lineNumber++;
				trimmed = line.TrimStart();
				// Lines beginning with ';' are comments and are skipped.
				if (!trimmed.Trim().StartsWith(";", StringComparison.Ordinal)) {
					string name = null;
					string value = null;
					if (trimmed.StartsWith("[", StringComparison.Ordinal)) {
						trimmed = trimmed.Trim();
						if (!trimmed.EndsWith("]", StringComparison.Ordinal)) {
							throw new FileSyntaxException(string.Format(CultureInfo.CurrentCulture, "Unfinished section tag in ini file '{0}' line {1}: {2}", _FileName, lineNumber, trimmed));
						}
						// Strips the brackets, so "[Main]" gives "Main". "[]" gives an empty name,
						// which is rejected below.
						name = trimmed.Substring(1, trimmed.Length - 2);
						if (string.IsNullOrEmpty(name)) {
							throw new FileSyntaxException(string.Format(CultureInfo.CurrentCulture, "Section tag is blank in ini file '{0}' line {1}: {2}", _FileName, lineNumber, trimmed));
						}
						// A repeated header reopens the existing section, so its entries merge.
						if (_Sections.ContainsKey(name)) {
							values = _Sections[name];
						} else {
							values = new ValueDictionary();
							_Sections.Add(name, values);
						}
					} else {
						// The split is at the first '=' only, so "a=b=c" gives name "a" and value
						// "b=c". The value is not trimmed, and the name keeps any spaces before
						// '='.
						var at = trimmed.IndexOf('=');
						if (at >= 0) {
							name = trimmed.Substring(0, at);
							value = trimmed.Substring(at + 1);
						} else {
							name = trimmed;
						}
						// Blank lines reach here with an empty name and are ignored.
						if (!string.IsNullOrEmpty(name)) {
							if (values.ContainsKey(name)) {
								values[name] = value;
							} else {
								values.Add(name, value);
							}
						}
					}
				}
			}
		}

		public void Save() {
			if (string.IsNullOrEmpty(_FileName)) {
				throw new MissingPropertyException("You must set the FilePath property before you try to load the ini file.");
			}
			string contents = "";
			foreach (var pair in _Values) {
				// Null values are written as a bare name, which Load reads back as null.
				contents += string.Format(CultureInfo.CurrentCulture, (pair.Value == null ? "{0}" : "{0}={1}") + Environment.NewLine, pair.Key, pair.Value);
			}
			foreach (var section in _Sections) {
				contents += "[" + section.Key + "]" + Environment.NewLine;
				foreach (var pair in section.Value) {
					// Section entries are indented two spaces; Load's TrimStart removes the
					// indent.
					contents += string.Format(CultureInfo.CurrentCulture, (pair.Value == null ? "  {0}" : "  {0}={1}") + Environment.NewLine, pair.Key, pair.Value);
				}
				contents += Environment.NewLine;
			}
			Encoding encoding;
			if (_Encoding != null) {
				encoding = _Encoding;
			} else {
				encoding = _DefaultEncoding;
			}
			// GetBytes adds no byte order mark, so the preamble is prepended by hand. Load can
			// then detect the encoding even when Encoding is not set.
			var prefix = encoding.GetPreamble();
			var bytes = encoding.GetBytes(contents);
			var output = new byte[prefix.Length + bytes.Length];
			Buffer.BlockCopy(prefix, 0, output, 0, prefix.Length);
			Buffer.BlockCopy(bytes, 0, output, prefix.Length, bytes.Length);
			var keepTrying = false;
			var tryCount = 0;
			do {
				try {
					File.WriteAllBytes(_FileName, output);
					keepTrying = false;
				} catch (IOException) {
					if (tryCount > 100) {
						throw;
					}
					tryCount++;
					keepTrying = true;
					Thread.Sleep(10);
				}
			} while (keepTrying);
		}

		/// <summary>
		/// FileName and Encoding are kept.
		/// </summary>
		public void Clear() {
			_Values.Clear();
			_Sections.Clear();
		}
	}
}
