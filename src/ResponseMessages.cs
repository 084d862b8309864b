/*
 * Keeps a response's messages in an ArrayList and serves them to COM through IResponseMessages,
 * whose explicitly implemented members forward to the base list. Parent and UserData are public
 * but hidden from COM, and both views read the same parent and userData fields.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Interop;

namespace BraneLia.BillIt
{
	/// <summary>
	/// The messages of a response, in reply order.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("BraneLia.BillIt.ResponseMessages"), Guid("098A8D54-2610-4A57-B986-04BF4B1C4AEA")]
	[ComDefaultInterface(typeof(IResponseMessages))]
	public class ResponseMessages : ArrayList, IResponseMessages
	{
		private Response parent;
		/// <summary>
		/// Starts as an empty string, not null, so a COM client reading UserData before setting it
		/// gets a string.
		/// </summary>
		private object userData = String.Empty;

		internal ResponseMessages(Response parent)
		{
			this.parent = parent;
		}

		[ComVisible(false)]
		public Response Parent
		{
			get { return parent; }
		}

		[ComVisible(false)]
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		#region IResponseMessages Members

		/// <summary>
		/// Read-only from COM. The index goes straight to ArrayList, so any index outside 0 to
		/// Count-1 throws ArgumentOutOfRangeException.
		/// </summary>
		object IResponseMessages.this[int index]
		{
			get { return base[index]; }
		}

		IResponse IResponseMessages.Parent
		{
			get { return parent; }
		}

		int IResponseMessages.Count
		{
			get { return base.Count; }
		}

		object IResponseMessages.UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		IEnumerator IResponseMessages.GetEnumerator()
		{
			return base.GetEnumerator();
		}

		#endregion
	}
}
