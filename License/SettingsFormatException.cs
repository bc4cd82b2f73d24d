/*
 * Thrown by IniFile.Load when a line starting with '[' lacks a closing ']' or has an empty section
 * name.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public sealed class SettingsFormatException : Exception
{
    public SettingsFormatException() { }
    public SettingsFormatException(string message) : base(message) { }
    public SettingsFormatException(string message, Exception inner) : base(message, inner) { }
    protected SettingsFormatException(
      SerializationInfo info,
      StreamingContext context)
        : base(info, context) { }
}
