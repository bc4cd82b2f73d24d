/*
 * Reads and writes an INI-style text file. Keys that come before any [section] header go to a
 * common section, and the rest go to named sections; all names match case-insensitively. Load
 * merges the file into whatever is already held, so call Clear first for a fresh read. Save
 * rebuilds the whole text and overwrites the file. Both make up to 102 attempts, 10 ms apart,
 * while an IOException keeps occurring. The typed getters and setters store numbers as
 * invariant-culture strings.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Globalization;

public sealed class IniFile
{
    string _Filename;
    /// <summary>
    /// When this is null, Load lets File.ReadAllText detect the encoding from a byte-order mark,
    /// with UTF-8 as its default, and Save writes with DefaultEncoding, which is UTF-16
    /// little-endian.
    /// </summary>
    Encoding _reader_encoding = null;
    /// <summary>
    /// Holds the keys read before the first header. SetValue never writes here; callers reach it
    /// through GetValues.
    /// </summary>
    SettingsSection _CommonSection = new SettingsSection();
    SettingsSectionCollection _SpecialSections = new SettingsSectionCollection();
    Encoding DefaultEncoding = Encoding.Unicode;
    public IniFile()
    {
    }

    public string GetPath()
    {
        return _Filename;
    }

    public void SetPath(string value)
    {
        _Filename = value;
    }

    public SettingsSection GetValues()
    {
        return _CommonSection;
    }

    public SettingsSectionCollection GetSections()
    {
        return _SpecialSections;
    }

    public Encoding GetEncoding()
    {
        return _reader_encoding;
    }

    public void SetEncoding(Encoding value)
    {
        _reader_encoding = value;
    }

    /// <summary>
    /// Creates the section on demand and overwrites an existing key, so repeated calls keep one
    /// entry.
    /// </summary>
    public void SetValue(string section_name, string property_name, string new_value)
    {
        if (!_SpecialSections.ContainsKey(section_name))
            _SpecialSections.Add(section_name, new SettingsSection());

        SettingsSection target_section = _SpecialSections[section_name];
        if (!target_section.ContainsKey(property_name))
            target_section.Add(property_name, new_value);
        else
            target_section[property_name] = new_value;
    }

    public void SetValue(string section_name, string property_name, int new_value)
    {
        SetValue(section_name, property_name, new_value.ToString(CultureInfo.InvariantCulture));
    }

    public void SetValue(string section_name, string property_name, double new_value)
    {
        SetValue(section_name, property_name, new_value.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Returns the default only when the section or the key is absent. A bare key line loads with a
    /// null value, so this returns null for it, not the default.
    /// </summary>
    public string GetValue(string section_name, string property_name, string default_value)
    {
        if (!_SpecialSections.ContainsKey(section_name))
            return default_value;
        SettingsSection target_section = _SpecialSections[section_name];
        if (!target_section.ContainsKey(property_name))
            return default_value;
        return target_section[property_name];
    }

    /// <summary>
    /// Both a missing key and an unparsable value give the default. For example, " 12 " gives 12,
    /// because NumberStyles.Integer allows surrounding white space, while "1.5" gives the default.
    /// </summary>
    public int GetInt(string section_name, string property_name, int default_value)
    {
        string str_ret = GetValue(section_name, property_name, (string)null);
        if (str_ret == null)
            return default_value;
        int ret;
        if (int.TryParse(str_ret, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret))
            return ret;
        return default_value;
    }

    public double GetDouble(string section_name, string property_name, double default_value)
    {
        string str_ret = GetValue(section_name, property_name, (string)null);
        if (str_ret == null)
            return default_value;
        double ret;
        // NumberStyles.Float accepts a decimal point and an exponent but no group separator, so
        // "2.5e3" gives 2500 and "1,5" falls back to the default.
        if (double.TryParse(str_ret, NumberStyles.Float, CultureInfo.InvariantCulture, out ret))
            return ret;
        return default_value;
    }

    public void Load()
    {
        if (string.IsNullOrEmpty(_Filename))
            throw new SettingsException("Filename is empty");

        if (!File.Exists(_Filename))
            throw new FileNotFoundException(string.Format(CultureInfo.CurrentCulture, "Configuration file \"{0}\" is not found", _Filename));
        string content = string.Empty;
        bool retry;
        int try_count = 0;
        do
        {
            try
            {
                if (_reader_encoding != null)
                    content = File.ReadAllText(_Filename, _reader_encoding);
                else
                    content = File.ReadAllText(_Filename);
                retry = false;
            }
            catch (System.IO.IOException)
            {
                // try_count reaches 101 only after 101 failed retries, so the 102nd consecutive
                // IOException is rethrown to the caller.
                if (try_count > 100)
                    throw;
                try_count++;
                retry = true;
                Thread.Sleep(10);
            }
        } while (retry);

        int line_number = 0;
        // "\r\n" is listed before "\n" so that CRLF lines leave no trailing '\r'. A lone '\r' is
        // not treated as a line break.
        var lines = content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
        SettingsSection add_properties_to = _CommonSection;
        foreach (var line_str_with_spaces in lines)
        {
            line_number++;
            // Only leading white space is removed, so trailing spaces stay part of keys and
            // values.
            string line = line_str_with_spaces.TrimStart();
            // Only a ';' at the start of a line marks a comment; a ';' later in the line stays in
            // the value.
            if (line.Trim().StartsWith(";", StringComparison.Ordinal))
                continue;
            string left = null;
            string right = null;
            if (line.StartsWith("[", StringComparison.Ordinal))
            {
                line = line.Trim();
                if (!line.EndsWith("]", StringComparison.Ordinal))
                    throw new SettingsFormatException(string.Format(CultureInfo.CurrentCulture, "File \"{0}\". Line:{1}. Section declaration \"{2}\" must be finished be ']'", _Filename, line_number, line));
                // The text between the brackets is not trimmed, so "[ a ]" names the section " a
                // ".
                left = line.Substring(1, line.Length - 2);
                if (string.IsNullOrEmpty(left))
                    throw new SettingsFormatException(string.Format(CultureInfo.CurrentCulture, "File \"{0}\". Line:{1}. Section declaration \"{2}\". Section name cannot be empty", _Filename, line_number, line));
                // A repeated header reopens the existing section, and its keys merge into it.
                if (_SpecialSections.ContainsKey(left))
                {
                    add_properties_to = _SpecialSections[left];
                }
                else
                {
                    add_properties_to = new SettingsSection();
                    _SpecialSections.Add(left, add_properties_to);
                }
            }
            else
            {
                // The line splits at the first '='. For example, "a=b=c" gives key "a" and value
                // "b=c", and "a = b" gives key "a " and value " b". A line without '=' becomes a
                // key with a null value.
                int delta_pos = line.IndexOf('=');
                if (delta_pos >= 0)
                {
                    left = line.Substring(0, delta_pos);
                    right = line.Substring(delta_pos + 1);
                }
                else
                {
                    left = line;
                }

                // Blank lines and lines that start with '=' are skipped.
                if (string.IsNullOrEmpty(left))
                    continue;
                // A later duplicate key within the same section replaces the earlier value.
                if (add_properties_to.ContainsKey(left))
                    add_properties_to[left] = right;
                else
                    add_properties_to.Add(left, right);
            }
        }
    }

    public void Save()
    {
        if (string.IsNullOrEmpty(_Filename))
            throw new SettingsException("Filename is empty");

        string content = string.Empty;
        // Common keys are written before any header so that Load returns them to the common
        // section. A null value is written as the bare key, which reloads as null.
        foreach (var item in _CommonSection)
            content += string.Format(CultureInfo.CurrentCulture, (item.Value == null ? "{0}" : "{0}={1}") + Environment.NewLine, item.Key, item.Value);

        foreach (var section_pair in _SpecialSections)
        {
            // Each section is written as its header, then its entries, then a blank line. Names
            // and keys are written exactly as stored.
            content += "[" + section_pair.Key + "]" + Environment.NewLine;
            foreach (var section_item in section_pair.Value)
                content += string.Format(CultureInfo.CurrentCulture, (section_item.Value == null ? "{0}" : "{0}={1}") + Environment.NewLine, section_item.Key, section_item.Value);
            content += Environment.NewLine;

        }

        Encoding target_encoding;
        if (_reader_encoding != null)
            target_encoding = _reader_encoding;
        else
            target_encoding = DefaultEncoding;

        // GetBytes does not emit the byte-order mark, so it is prepended here. ReadAllText can
        // then detect the encoding when Load runs without one set.
        byte[] preamble = target_encoding.GetPreamble();

        byte[] to_save = target_encoding.GetBytes(content);

        byte[] to_save_with_preamble = new byte[preamble.Length + to_save.Length];
        Buffer.BlockCopy(preamble, 0, to_save_with_preamble, 0, preamble.Length);
        Buffer.BlockCopy(to_save, 0, to_save_with_preamble, preamble.Length, to_save.Length);

        bool retry;
        int try_count = 0;
        do
        {
            try
            {
                File.WriteAllBytes(_Filename, to_save_with_preamble);
                retry = false;
            }
            catch (System.IO.IOException)
            {
                if (try_count > 100)
                    throw;
                try_count++;
                retry = true;
                Thread.Sleep(10);
            }
        } while (retry);
    }

    /// <summary>
    /// Keeps the path and the encoding, so a following Load or Save still targets the same file.
    /// </summary>
    public void Clear()
    {
        _CommonSection.Clear();
        _SpecialSections.Clear();
    }
}
