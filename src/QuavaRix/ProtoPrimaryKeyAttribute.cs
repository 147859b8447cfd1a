using System;

namespace QuavaRix
{
    /// <summary>
    /// Marks the property that keys a blueprint record in its table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ProtoPrimaryKeyAttribute : Attribute
    {
    }
}
