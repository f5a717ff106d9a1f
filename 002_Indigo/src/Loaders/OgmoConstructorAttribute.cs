using System;

namespace Indigo.Loaders
{
    /// <summary>
    /// Marks the constructor that OgmoLoader calls to build an entity from a level. The names are
    /// the attributes of the entity's element whose values are passed to the constructor, in the
    /// order of its parameters.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    public sealed class OgmoConstructorAttribute : Attribute
    {
        /// <summary>
        /// The level attribute names, one for each constructor parameter, in order.
        /// </summary>
        public string[] Names { get; private set; }

        /// <summary>
        /// Names the level attributes passed to the constructor, in the order of its parameters.
        /// </summary>
        /// <param name="names">The attribute names; none for a parameterless constructor</param>
        public OgmoConstructorAttribute(params string[] names)
        {
            Names = names ?? new string[0];
        }
    }
}
