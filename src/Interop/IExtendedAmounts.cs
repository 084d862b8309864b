/*
 * Declares COM interfaces for a named, described money amount and a collection of them tied to a
 * payment. DefaultMember names Amount as the item's default member. In the collection, DispId 0
 * makes the indexer the default member, and DispId -4 exposes GetEnumerator so For Each works.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt.Interop {

  [ComVisible(true)]
  [Guid("1A95D9F5-1662-4641-A5A6-2F0F260EC892"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  [DefaultMember("Amount")]
  public interface IExtendedAmount {

    IPayment Parent { get; }


    int ExtendedAmountType { get; }


    string Name { get; set; }

    string Description { get; set; }


    decimal Amount {
      [return: MarshalAs(UnmanagedType.Currency)] get;
      [param: MarshalAs(UnmanagedType.Currency)] set;
    }


    object UserData { get; set; }
  }


  [ComVisible(true)]
  [Guid("A23E0CAF-547C-4A38-973B-3CB555D19348"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IExtendedAmounts {

    [DispId(0)]
    IExtendedAmount this[int index] { get; }
    

    [DispId(1)]
    IPayment Parent { get; }

    [DispId(2)]
    int Count { get; }

    [DispId(3)]
    int ExtendedAmountType { get; }

    [DispId(4)]
    decimal TotalAmount {
      [return: MarshalAs(UnmanagedType.Currency)] get;
    }


    [DispId(5)]
    object UserData { get; set; }


    [DispId(-4)]
    IEnumerator GetEnumerator();

    /// <summary>
    /// Name and Description default to null when omitted; Amount has no default and must be given.
    /// </summary>
    [DispId(6)]
    IExtendedAmount Add([MarshalAs(UnmanagedType.Currency)] decimal Amount, string Name = null, string Description = null);
  }
}
