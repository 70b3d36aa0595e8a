using System;

namespace Callalor.DDP.DesktopObjects
{
  /// <summary>
  /// Marks a class or property as not to be serialized.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class   |
                  AttributeTargets.Property,
                  Inherited = false,
                  AllowMultiple = false)]
  public class NotSerializable : Attribute
  {
    /// <summary>
    /// Inherited is false, so a subclass of a marked class is not marked unless it carries the
    /// attribute itself.
    /// </summary>
    public NotSerializable () : base () { }
  }
}
