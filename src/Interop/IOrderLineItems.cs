/*
 * Declares COM interfaces for one order line item and for the collection that holds a payment's
 * line items. The collection has an indexer as its default member, a Count, a TotalAmount, and an
 * enumerator for For Each.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt.Interop {

  [ComVisible(true)]
  [Guid("7D919882-0727-4ac9-847B-2A52FA60608A"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IOrderLineItem {

    IPayment Parent { get; }


    string ID { get; set; }

    string Name { get; set; }

    string Description { get; set; }


    /// <summary>
    /// Quantity is a double while UnitPrice is a CURRENCY-marshalled decimal, so fractional
    /// quantities are allowed but prices keep at most four decimal places across COM.
    /// </summary>
    double Quantity { get; set; }

    decimal UnitPrice {
      [return: MarshalAs(UnmanagedType.Currency)] get;
      [param: MarshalAs(UnmanagedType.Currency)] set;
    }


    bool IsTaxable { get; set; }


    object UserData { get; set; }
  }


  [ComVisible(true)]
  [Guid("502EE4FE-4DDE-4E75-B7E0-8F81C7A86855"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IOrderLineItems {

    [DispId(0)]
    IOrderLineItem this[int index] { get; }
    

    [DispId(1)]
    IPayment Parent { get; }

    [DispId(2)]
    int Count { get; }

    [DispId(3)]
    decimal TotalAmount {
      [return: MarshalAs(UnmanagedType.Currency)] get;
    }


    [DispId(4)]
    object UserData { get; set; }


    [DispId(-4)]
    IEnumerator GetEnumerator();

    /// <summary>
    /// Every parameter is optional: the first four through Optional with DefaultParameterValue,
    /// UnitPrice through Optional alone, and IsTaxable through a C# default of false.
    /// </summary>
    [DispId(5)]
    IOrderLineItem Add([Optional] [DefaultParameterValue(null)] string ID,
                       [Optional] [DefaultParameterValue(null)] string Name,
                       [Optional] [DefaultParameterValue(null)] string Description,
                       [Optional] [DefaultParameterValue(0d)] double Quantity,
                       [MarshalAs(UnmanagedType.Currency)]
                       [Optional] decimal UnitPrice,
                       bool IsTaxable = false);
  }
}
