/// <summary>
/// A license key that counts as valid only when the base checks pass and both its prefix and its
/// suffix equal fixed decoded strings.
/// </summary>
public sealed class ProductLicenseKey : Mellator.License.LicenseKey
{
    #region Constructors
    public ProductLicenseKey()
        : base()
    {
    }
    #endregion

    public override bool IsValid()
    {
        if (!(base.IsValid()))
            return false;

        if (this.GetPrefix() != StringDecryptor.DecodeString(867732917))
            return false;

        if (this.GetSuffix() != StringDecryptor.DecodeString(867732924))
            return false;

        return true;
    }
}
