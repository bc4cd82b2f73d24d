/// <summary>
/// Adds nothing to LicenseManagerBase; it only provides a sealed concrete type.
/// </summary>
public sealed class LicenseManager : LicenseManagerBase
{
    public LicenseManager()
    {
    }
}
