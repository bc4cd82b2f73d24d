using System;
using System.Reflection;

namespace AppInfo
{
    public static class Product
    {
        public static string GetTitle()
        {
            AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(typeof(Product).Assembly, typeof(AssemblyTitleAttribute));
            // Gives an empty string, not null, when the assembly has no title attribute.
            return title == null ? string.Empty : title.Title;
        }
    }
}
