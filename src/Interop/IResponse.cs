/*
 * Declares the COM view of a gateway reply: status fields, a keyed value collection, a list of
 * labelled messages, the raw text, and hash validation. Each child object links back through
 * Parent. The collections use DispId 0 for their indexer and DispId -4 for GetEnumerator, so
 * scripts can index them directly and walk them with For Each.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt.Interop {

  [ComVisible(true)]
  [Guid("322F8235-C0D6-459f-A943-FB858B0DC31B"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IResponse {

    object Parent { get; }

    bool ErrorsOccurred { get; }


    /// <summary>
    /// Result is an int, unlike IBillingResponse.Result, which is a ResultValue; read as an int,
    /// ResultValue runs from -1 for Unknown to 3 for Pending.
    /// </summary>
    int Result { get; }

    string ReasonCode { get; }

    string ReasonText { get; }


    string ApprovalCode { get; }

    string TransactionId { get; }


    IResponseValues Values { get; }

    IResponseMessages Messages { get; }


    string ResponseText { get; }


    object UserData { get; set; }


    /// <summary>
    /// Unlike IBillingResponse.ValidateHash, this takes no hash type and returns an int rather than
    /// a HashResult.
    /// </summary>
    int ValidateHash(string hashKey);
  }


  [ComVisible(true)]
  [Guid("D34B6C7B-ED5A-4ACC-83A3-908F56C7171F"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IResponseMessage {

    IResponse Parent { get; }


    string Label { get; }

    string Value { get; }


    object UserData { get; set; }
  }


  [ComVisible(true)]
  [Guid("AB6501DD-657B-46D3-9BCC-C6EA66C0163B"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IResponseMessages {

    /// <summary>
    /// Items come back as object rather than IResponseMessage, so late-bound callers see a VARIANT.
    /// </summary>
    [DispId(0)]
    object this[int index] { get; }
    

    [DispId(1)]
    IResponse Parent { get; }

    [DispId(2)]
    int Count { get; }


    [DispId(3)]
    object UserData { get; set; }


    [DispId(-4)]
    IEnumerator GetEnumerator();
  }


  [ComVisible(true)]
  [Guid("9763AD71-41BA-4207-AD75-9F93D2D85B9A"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IResponseValue {

    IResponse Parent { get; }


    string Key { get; }

    object Value { get; }


    object UserData { get; set; }
  }


  [ComVisible(true)]
  [Guid("BD0A8793-A7D8-479D-B77B-3E80BB46F064"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface IResponseValues {

    [DispId(0)]
    object this[object index] { get; }
    
    
    [DispId(1)]
    IResponse Parent { get; }

    [DispId(2)]
    string Name { get; }

    [DispId(3)]
    int Count { get; }


    [DispId(4)]
    object UserData { get; set; }


    [DispId(-4)]
    IEnumerator GetEnumerator();
  }
}
