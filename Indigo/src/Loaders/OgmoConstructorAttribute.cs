using System;

namespace Indigo.Loaders
{
    /// <summary>
    /// Marks the constructor that OgmoLoader calls; the names are the level attributes passed to
    /// it, in the order of its parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class OgmoConstructorAttribute : Attribute
    {
        public string[] Names { get; private set; }

        public OgmoConstructorAttribute(params string[] names)
        {
            Names = names;
        }
    }
}
