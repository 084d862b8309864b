using System;
using System.Runtime.InteropServices;

namespace BraneLia.BillIt
{
	/// <summary>
	/// ResponseMessage is class that represents values from a SNI message when
	/// indexed as a "family"; for example, all the epl codes or a string array
	/// of email addresses. Parent is the collection's parent response object.
	/// Label is the label of the code. For example, in a list of epl codes,
	/// label is the code label "epl," and the value contains the actual epl
	/// codes.  UserData is an empty string whose purpose is to store temporary
	/// strings; the internals of the component do not make use of this variable
	/// with the exception of initializing it.
	/// </summary>
	/// <example>
	/// 	<![CDATA[
	/// <?php
	/// $respMsgs = $calcResp->Messages("epl")->UserData = "some-data"; 
	/// 
	/// if (!$respMsgs->IsEmpty())
	/// {
	///    printf("Label: %s<br>", $respMsgs->Label); 
	///    printf("Value: %s<p>", $respMsgs->Value);
	/// // ...
	/// ?>	
	/// ]]>
	/// </example>	
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("BraneLia.BillIt.ResponseMessage"), Guid("DB5E415E-F059-45E5-9C2E-1F64F99DB1C1")]
	public class ResponseMessage : BraneLia.BillIt.Interop.IResponseMessage
	{
		private Response parent;
		private string	label;
		private string	value;		
		/// <summary>
		/// Empty string for every instance; initializers run before constructor bodies, and no
		/// constructor sets it.
		/// </summary>
		private object  userData = String.Empty;

		internal ResponseMessage()
		{
			parent = null;
			label = String.Empty;
			value = String.Empty;
		}

		/// <summary>
		/// Chains to the default constructor so label and value start empty.
		/// </summary>
		internal ResponseMessage(Response my_parent) : this()
		{
			parent = my_parent;
		}

		internal ResponseMessage(Response my_parent, string code_key, string code_value) : this(my_parent)
		{	
			// Stored as given: a null argument replaces the empty default.
			label = code_key;
			value = code_value;
		}

		/// <summary>
		/// Hidden from COM, which reaches members only through the explicit interface
		/// implementations below.
		/// </summary>
		[ComVisible( false )]		
		public Response Parent
		{
			get { return parent; }
		}
		
		[ComVisible( false )]		
		public string Label
		{
			get { return label; }
		}
		
		[ComVisible( false )]		
		public string Value
		{
			get { return value; }
		}

		[ComVisible( false )]		
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		BraneLia.BillIt.Interop.IResponse BraneLia.BillIt.Interop.IResponseMessage.Parent
		{
			get { return Parent; }
		}
		
		string BraneLia.BillIt.Interop.IResponseMessage.Label
		{
			get { return Label; }
		}
		
		string BraneLia.BillIt.Interop.IResponseMessage.Value
		{
			get { return Value; }
		}
		
		/// <summary>
		/// Same field as the public UserData, so COM and .NET callers see each other's value.
		/// </summary>
		object BraneLia.BillIt.Interop.IResponseMessage.UserData
		{
			get { return userData; }
			set { userData = value; }
		}

	}
}
