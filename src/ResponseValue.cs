using System;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt
{
	/// <summary>
	/// ResponseValue is class that represents values with a key and a value; for
	/// example, "EPL:5,EPLSeq:1". EPL is the key, 5 is the value. Parent is the
	/// collection's parent response object.  Key is the label of the code.
	/// UserData is an empty string whose purpose is to store temporary strings
	/// and/or objects; the internals of the component do not make use of this
	/// variable with the exception of initializing it.
	/// </summary>
	/// <example>
	/// 	<![CDATA[
	/// <?php
	///	   $respVals = $calcResp->Values(OptionsProperties.optEPLTime)->UserData = "some data";
	/// 
	///    if (!$respVals->IsEmpty)
	///    {
	///       printf("Key: %d<br>", $respVals->Key);
	///       printf("Value: %s<p>", $respVals->Value);
	/// // ...
	/// ?>	
	/// ]]>
	/// </example>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("BraneLia.BillIt.ResponseValue"), Guid("8EDD7995-AFD2-4e45-AA31-72D8B16A89D4")]
	public class ResponseValue : BraneLia.BillIt.Interop.IResponseValue
	{
		private Response parent;
		private string	key;
		/// <summary>
		/// Unlike ResponseMessage, the value is an object and defaults to null, not an empty
		/// string.
		/// </summary>
		private object value;
		/// <summary>
		/// Empty string for every instance; no constructor sets it.
		/// </summary>
		private object userData = String.Empty;

		internal ResponseValue()
		{
			parent = null;
			key = String.Empty;
			value = null;
		}

		internal ResponseValue(Response my_parent) : this()
		{
			parent = my_parent;
		}

		/// <summary>
		/// Key and value are stored as given; a null key replaces the empty default.
		/// </summary>
		internal ResponseValue(Response my_parent, string code_key, object code_value) : this(my_parent)
		{	
			key = code_key;
			value = code_value;
		}	

		[ComVisible( false )]		
		public Response Parent
		{
			get { return parent; }
		}
		
		/// <summary>
		/// Read-only; key and value are fixed at construction.
		/// </summary>
		[ComVisible( false )]		
		public string Key
		{
			get { return key; }
		}
		
		[ComVisible( false )]		
		public object Value
		{
			get { return value; }
		}

		[ComVisible( false )]		
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		BraneLia.BillIt.Interop.IResponse BraneLia.BillIt.Interop.IResponseValue.Parent
		{
			get { return Parent; }
		}
		
		string BraneLia.BillIt.Interop.IResponseValue.Key
		{
			get { return Key; }
		}
		
		object BraneLia.BillIt.Interop.IResponseValue.Value
		{
			get { return Value; }
		}
		
		/// <summary>
		/// Same field as the public UserData, so a value set through COM is seen from .NET.
		/// </summary>
		object BraneLia.BillIt.Interop.IResponseValue.UserData
		{
			get { return userData; }
			set { userData = value; }
		}		
	}
}
