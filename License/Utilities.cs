/// <summary>
/// An empty class nesting an equally empty Marker class.
/// </summary>
public sealed class Utilities
{
    public Utilities()
    {
    }

    public sealed class Marker
    {
        public Marker()
        {
        }
    }
}
