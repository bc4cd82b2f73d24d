/// <summary>
/// Not sealed, so LicenseManager can derive from it.
/// </summary>
public class LicenseManagerBase
{
    public LicenseManagerBase()
    {
    }
}
