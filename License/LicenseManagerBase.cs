using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CysaVo.Configuration;

/// <summary>
/// Not sealed, so LicenseManager can derive from it. The registration is kept in an INI file in
/// the user's application-data folder.
/// </summary>
public class LicenseManagerBase
{
    const string Section = "Registration";
    const string BuyPageUrl = "https://www.cysavo.com/buy";

    public LicenseManagerBase()
    {
    }

    static ConfigurationFile RegistrationFile()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CysaVo");
        return new ConfigurationFile { FileName = Path.Combine(folder, "License.ini") };
    }

    /// <summary>
    /// The key must pass ProductLicenseKey's rules and must not have expired. A key that does not
    /// read back as a ProductLicenseKey is not good.
    /// </summary>
    public bool AllGood(Mellator.License.LicenseKey key)
    {
        ProductLicenseKey productKey = new ProductLicenseKey();
        try
        {
            productKey.Parse(key.ToString());
        }
        catch
        {
            return false;
        }
        DateTime? expiration = productKey.GetExpirationDate();
        return productKey.IsValid() && (!expiration.HasValue || expiration.Value >= DateTime.Today);
    }

    public bool AllGood()
    {
        string code;
        string name;
        Get(out code, out name);
        try
        {
            return AllGood(new Mellator.License.LicenseKey(code));
        }
        catch
        {
            return false;
        }
    }

    public static void Register(string code, string name)
    {
        ConfigurationFile file = RegistrationFile();
        Directory.CreateDirectory(Path.GetDirectoryName(file.FileName));
        file.WriteSetting(Section, "Code", code);
        file.WriteSetting(Section, "Name", name);
        file.Save();
    }

    public static void Get(out string code, out string name)
    {
        ConfigurationFile file = RegistrationFile();
        if (File.Exists(file.FileName))
            file.Load();
        code = file.ReadSetting(Section, "Code", string.Empty);
        name = file.ReadSetting(Section, "Name", string.Empty);
    }

    public static void Unregister()
    {
        File.Delete(RegistrationFile().FileName);
    }

    /// <summary>
    /// The system's URL opener: xdg-open where the OS is Unix, else the shell.
    /// </summary>
    public void GoToBulletsBuyPage(Form form)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix)
            Process.Start(new ProcessStartInfo("xdg-open", BuyPageUrl) { UseShellExecute = false });
        else
            Process.Start(BuyPageUrl);
    }
}
