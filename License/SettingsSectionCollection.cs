/*
 * Maps section names to SettingsSection maps, matching names case-insensitively under the
 * construction-time culture, so "[Main]" and "[MAIN]" share one section.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Globalization;

[Serializable]
public sealed class SettingsSectionCollection : Dictionary<string, SettingsSection>
{
    protected SettingsSectionCollection(
      SerializationInfo info,
      StreamingContext context)
        : base(info, context) { }
    public SettingsSectionCollection()
        : base(StringComparer.Create(CultureInfo.CurrentCulture, true))
    {
    }
}
