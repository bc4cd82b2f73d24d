/*
 * Thrown by IniFile's Load and Save when no file name is set; serializable through the protected
 * constructor.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class SettingsException : Exception
{
    public SettingsException() { }
    public SettingsException(string message) : base(message) { }
    public SettingsException(string message, Exception inner) : base(message, inner) { }
    protected SettingsException(
      SerializationInfo info,
      StreamingContext context)
        : base(info, context) { }
}
