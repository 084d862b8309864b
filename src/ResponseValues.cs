using System;
using System.Collections;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Interop;

namespace BraneLia.BillIt
{
	/// <summary>
	/// The values of a response, in reply order. From COM an item is found by its position or by
	/// its key.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("BraneLia.BillIt.ResponseValues"), Guid("9D3E92DB-3A8E-4D9B-A4C6-33754DC0F138")]
	[ComDefaultInterface(typeof(IResponseValues))]
	public class ResponseValues : ArrayList, IResponseValues
	{
		private Response parent;
		private object userData = String.Empty;

		internal ResponseValues(Response parent)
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

		#region IResponseValues Members

		/// <summary>
		/// A string is a key, and an unknown key gives null; anything else is a position.
		/// </summary>
		object IResponseValues.this[object index]
		{
			get
			{
				string key = index as string;

				if (null == key)
				{
					return base[Convert.ToInt32(index)];
				}

				foreach (ResponseValue value in this)
				{
					if (value.Key == key)
					{
						return value;
					}
				}

				return null;
			}
		}

		IResponse IResponseValues.Parent
		{
			get { return parent; }
		}

		string IResponseValues.Name
		{
			get { return "Values"; }
		}

		int IResponseValues.Count
		{
			get { return base.Count; }
		}

		object IResponseValues.UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		IEnumerator IResponseValues.GetEnumerator()
		{
			return base.GetEnumerator();
		}

		#endregion
	}
}
