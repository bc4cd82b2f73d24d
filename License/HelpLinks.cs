/// <summary>
/// Only a container for the HelpLinkTarget enum, GoPro and Help.
/// </summary>
public sealed class HelpLinks
{
    public HelpLinks()
    {
    }

    public enum HelpLinkTarget
    {
        GoPro = 0,
        Help = 1,
    }
}
