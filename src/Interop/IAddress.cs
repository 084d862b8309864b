/*
 * Declares an IDispatch-only COM interface for a name-and-address record, with a Parent
 * back-reference and a settable object UserData slot.
 */
using System;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt.Interop {

  [ComVisible(true)]
  [Guid("576B7D88-8EA4-456a-A82E-8544F61408F0"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IAddress {

    object Parent { get; }

    string FirstName { get; set; }

    string LastName { get; set; }

    string Company { get; set; }

    string StreetAddress { get; set; }

    string City { get; set; }

    string State { get; set; }

    string Zip { get; set; }

    string Country { get; set; }


    object UserData { get; set; }
  }
}
