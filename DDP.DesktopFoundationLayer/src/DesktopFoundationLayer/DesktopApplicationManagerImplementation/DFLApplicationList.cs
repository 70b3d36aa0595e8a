using System;
using System.Collections;
using System.Reflection;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
  /// <summary>
  /// Summary description for DFLApplicationList.
  /// </summary>
  public class DFLApplicationList : Callalor.DDP.DesktopServices.DesktopApplicationManager.IApplicationList, IEnumerable
  {
    public DFLApplicationList ()
    {
      _list = new ArrayList ();
      _sortedList = new SortedList ();
    }

    #region Public Control Methods

    /// <summary>
    /// The item goes into both the flat list and the keyed index. There is no remove method, so the
    /// two stay consistent.
    /// </summary>
    public void Add (object item)
    {
      _list.Add (item);

      // add to sortedlist as well
      string key = GetSortedListKey (item);
      // Items sharing a key are grouped in one list, so duplicates are all counted and returned.
      if (_sortedList[key] == null)
      {
        //first entry create new UserSortedListItem
        ArrayList objCorrespondentDocsAndControls = new ArrayList ();
        objCorrespondentDocsAndControls.Add (item);
        _sortedList.Add (key, objCorrespondentDocsAndControls);
      }
      else
      {
        //correspodent entry already available --> add to list
        ArrayList existingContainendDocsAndControls = (ArrayList) _sortedList[key];
        existingContainendDocsAndControls.Add (item);
      }
    }

    #endregion

    #region Private Methods

    private static string GetSortedListKey (string objAssembly, string objType)
    {
      // The key is the lowercased assembly name followed by the lowercased full type name, with no
      // separator. For example, assembly "A.B" with type "C" and assembly "A" with type ".BC" both
      // give "a.bc".
      return objAssembly.ToLower() + objType.ToLower();
    }

    private static string GetSortedListKey (object obj)
    {
      string objAssemblyName = Assembly.GetAssembly (obj.GetType ()).GetName().Name;
      string objTypeName = obj.GetType().FullName;
      return GetSortedListKey (objAssemblyName, objTypeName);
    }

    private int ListContains (string assembly, string type)
    {
      int retval = 0;  // default is no items

      for (int i =0; i < _list.Count; i++)
      {
        object obj = _list[ i ];
        string objAssemblyName =Assembly.GetAssembly (obj.GetType ()).GetName().Name;
        string objTypeName =   obj.GetType().FullName;

        // Comparisons ignore case, matching the lowercased keys of the sorted index.
        if (type != string.Empty && string.Compare (objTypeName, type, true) != 0)  
          // type specified but does not match ==> next item
          continue;   
        if (assembly != string.Empty && string.Compare (objAssemblyName, assembly, true) != 0)
          // assembly specified but does not match ==> next item
          continue;

        retval++; // count: it is a match
      }

      return retval;
    }

    private object[] ListGetByAssemblyAndType (string assembly, string type)
    {
      ArrayList retval = new ArrayList ();

      for (int i =0; i < _list.Count; i++)
      {
        object obj = _list[ i ];
        string objAssemblyName =Assembly.GetAssembly (obj.GetType()).GetName().Name;
        string objTypeName =   obj.GetType().FullName;

        if (type != string.Empty && string.Compare (objTypeName, type, true) != 0)  
          // type specified but does not match ==> next item
          continue;   
        if (assembly != string.Empty && string.Compare (objAssemblyName, assembly, true) != 0)
          // assembly specified but does not match ==> next item
          continue;

        //match --> add item
        retval.Add (obj);
      }

      return (object[])retval.ToArray (typeof (object)); // return as object[] array
    }

    #endregion
    #region Member Private

    readonly ArrayList  _list;
    readonly SortedList _sortedList;

    #endregion
    #region Properties

    int Callalor.DDP.DesktopServices.DesktopApplicationManager.IApplicationList.Count
    {
      get {return _list.Count;}
    }

    object Callalor.DDP.DesktopServices.DesktopApplicationManager.IApplicationList.GetAt (int index)
    {
      return _list[ index ];
    }

    /// <summary>
    /// Empty strings act as wildcards and force a linear scan. With both names given, the sorted
    /// index answers in one lookup.
    /// </summary>
    int Callalor.DDP.DesktopServices.DesktopApplicationManager.IApplicationList.Contains (string assembly, string type)
    {
      //Use the sortedList in case both params are specified
      if (type == string.Empty || assembly == string.Empty)
        //otherwise use the unsorted list
        return ListContains (assembly, type);

      string    key = GetSortedListKey (assembly, type);
      ArrayList objCorrespondentItems = (ArrayList)_sortedList[key];

      if (objCorrespondentItems == null) 
        return 0;

      return objCorrespondentItems.Count; 
    }

    object[] Callalor.DDP.DesktopServices.DesktopApplicationManager.IApplicationList.GetByAssemblyAndType (string assembly, string type)
    {
      // A null argument is not treated as empty and would throw in the key builder.
      if (type == string.Empty || assembly == string.Empty)
        //Param is not specified then use alternative method of unsorted list
        return ListGetByAssemblyAndType (assembly, type);

      // The caller gets a copy, never the stored group list.
      ArrayList objRetVal = new ArrayList ();

      string    key = GetSortedListKey (assembly, type);
      ArrayList objCorrespondentItems = (ArrayList)_sortedList[key];

      if (objCorrespondentItems != null)
      {
        for (int i=0; i< objCorrespondentItems.Count; i++)
          objRetVal.Add (objCorrespondentItems[i]);
      }
      return (object[])objRetVal.ToArray (typeof (object)); // return as object[] array
    }

    #endregion
    #region IEnumerable members

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }
    #endregion
  }
}
