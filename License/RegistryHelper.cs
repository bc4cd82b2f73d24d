/*
 * Reads an install path from the PATH value under a fixed HKEY_LOCAL_MACHINE key, opened
 * read-only.
 */
using System;
using Microsoft.Win32;

public sealed class RegistryHelper
{
    public RegistryHelper()
    {

    }

    public static string GetInstallDirectory()
    {
        RegistryKey localMachineKey = Registry.LocalMachine;
        RegistryKey RTFDotNETKey = localMachineKey.OpenSubKey("Software\\Wrok\\Sirv RTF .Net", false);

        // An absent key or an absent value both give an empty string.
        if (RTFDotNETKey == null)
        {
            return String.Empty;
        }

        string path = RTFDotNETKey.GetValue("PATH", String.Empty).ToString();
        RTFDotNETKey.Close();
        return path;
    }
}
