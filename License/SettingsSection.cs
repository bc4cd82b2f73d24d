/*
 * Key-value map for one INI section. Keys compare case-insensitively under the culture current at
 * construction, so "Name" and "NAME" are one key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

[Serializable()]
public sealed class SettingsSection : Dictionary<string, string>
{
    public SettingsSection()
        : base(StringComparer.Create(CultureInfo.CurrentCulture, true))
    {
    }

    protected SettingsSection(
      SerializationInfo info,
      StreamingContext context)
        : base(info, context) { }
}
