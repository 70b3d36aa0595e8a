using System;

using Callalor.DDP.DesktopObjects.Visitors;

namespace Callalor.DDP.DesktopObjects
{
  /// <summary>
  /// A custom collection class for desktop object elements.
  /// </summary>
  internal class ChildList : System.Collections.Generic.List<DesktopObject>
  {
    #region methods

    public DesktopObject Get(int index)
    {
      return this[index];
    }

    /// <summary>
    /// Returns the first item whose name matches exactly, with an ordinal-like culture comparison,
    /// or null when none does; an item with a null Name throws.
    /// </summary>
    public DesktopObject FindByName(string name)
    {
      DesktopObject result = null;

      foreach(DesktopObject item in this)
        if(item.Name.CompareTo(name)==0)
        {
          result = item;
          break;
        }
      
      return result;
    }

    #endregion // methods

    #region framework methods

    /// <summary>
    /// Indexes by Count on each pass, so the list should not change while visitors run.
    /// </summary>
    protected internal void Iterate(IDesktopObjectVisitor visitor, bool reverse)
    {
      // iterate through the list from first to last
      if(!reverse)
      {
        for(int index=0; index<Count; index++)
        {
          // get the item at the specified index
          DesktopObject item = this[index];

          visitor.Visit(item);
        }
      }
      // iterate through the list from last to first
      else
      {
        for(int index=Count-1; index>=0; index--)
        {
          // get the item at the specified index
          DesktopObject item = this[index];

          visitor.Visit(item);
        }
      }
    }

    #endregion framework methods
  }
}
