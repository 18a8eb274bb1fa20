/*
 * Defines a marker attribute for constructors, events, methods, properties, structs and enums,
 * with an optional description.
 */
using System;

namespace SyreVan.Annotations {
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Event | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct | AttributeTargets.Enum)]
  public class ExposedForTestingAttribute : Attribute {
    /// <summary>
    /// Public field with no constructor parameter, so it is set as a named argument, e.g.
    /// Description = "...".
    /// </summary>
    public string Description;
    public ExposedForTestingAttribute() {
    }
  }

}
