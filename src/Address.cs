/*
 * Holds one postal address for a billing request, storing each field in a PropertyHelper under a
 * RequestValueId rather than in fields of its own. The owner has to call SetValueIds before the
 * properties mean anything, because all reads and writes go through those ids. Every setter marks
 * the address dirty, and the owner reads or resets that flag through IsDirty. SetRequestValues
 * hands the stored values to a billing request, CopyValuesTo copies them into another address, and
 * Clear wipes them.
 */
using System;
using System.Collections.Generic;

using BraneLia.BillIt.Common;
using BraneLia.BillIt.Interop;

namespace BraneLia.BillIt
{
	/// <summary>
	/// COM clients see this class only through IAddress. ClassInterfaceType.None generates no class
	/// interface and the public properties are ComVisible(false), so the explicit IAddress members
	/// below forward to them.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ProgId("BraneLia.BillIt.Address")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.Guid("9B9B572D-6D7F-4261-A9EB-D4622D08F1FB")]
	public sealed class Address : IAddress
	{
#region fields
		private BillIt requestRoot = null;
		private object parent = null;
		/// <summary>
		/// Opaque caller value kept outside the helper, so SetRequestValues and CopyValuesTo leave
		/// it out and setting it does not mark the address dirty.
		/// </summary>
		private object userData = string.Empty;
		private bool isDirty = false;

		private PropertyHelper helper = null;

		/// <summary>
		/// Keys into the helper's value store that stay at their initial values until SetValueIds
		/// supplies real ones; two properties given the same id would share one value.
		/// </summary>
		private RequestValueId idFirstName = RequestValueId.Unknown;
		private RequestValueId idLastName = RequestValueId.Unknown;
		private RequestValueId idCompany = RequestValueId.Unknown;
		private RequestValueId idAddress = RequestValueId.Unknown;
		private RequestValueId idCity = RequestValueId.Unknown;
		private RequestValueId idState = RequestValueId.Unknown;
		private RequestValueId idZip = RequestValueId.Unknown;
		private RequestValueId idCountry;
#endregion

		internal Address() : base() { }

		/// <summary>
		/// Only this constructor creates the helper, which every property except Parent and
		/// UserData needs; the constraints go to it unchanged.
		/// </summary>
		internal Address(BillIt requestRoot, object Parent, Dictionary<RequestValueId, RequestValueConstraint> constraints)
			: this()
		{
			this.requestRoot = requestRoot;
			this.parent = Parent;
			helper = new PropertyHelper(constraints);
		}

#region public properties
		[System.Runtime.InteropServices.ComVisible(false)]
		public object Parent
		{
			get { return parent; }
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string FirstName
		{
			// Passes string.Empty as the fallback to GetValue and casts the result, so the value
			// stored under this id must be a string.
			get { return (string)helper.GetValue(idFirstName, string.Empty); }
			set
			{
				helper.SetValue(idFirstName, value);
				// Set after every assignment without comparing to the old value, so writing the
				// same text again still marks the address dirty.
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string LastName
		{
			get { return (string)helper.GetValue(idLastName, string.Empty); }
			set
			{
				helper.SetValue(idLastName, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string Company
		{
			get { return (string)helper.GetValue(idCompany, string.Empty); }
			set
			{
				helper.SetValue(idCompany, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string StreetAddress
		{
			get { return (string)helper.GetValue(idAddress, string.Empty); }
			set
			{
				helper.SetValue(idAddress, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string City
		{
			get { return (string)helper.GetValue(idCity, string.Empty); }
			set
			{
				helper.SetValue(idCity, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string State
		{
			get { return (string)helper.GetValue(idState, string.Empty); }
			set
			{
				helper.SetValue(idState, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string Zip
		{
			get { return (string)helper.GetValue(idZip, string.Empty); }
			set
			{
				helper.SetValue(idZip, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public string Country
		{
			get { return (string)helper.GetValue(idCountry, string.Empty); }
			set
			{
				helper.SetValue(idCountry, value);
				isDirty = true;
			}
		}

		[System.Runtime.InteropServices.ComVisible(false)]
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}
#endregion

#region IAddress Members
		object IAddress.Parent
		{
			get { return this.Parent; }
		}

		string IAddress.FirstName
		{
			get { return this.FirstName; }
			set { this.FirstName = value; }
		}

		string IAddress.LastName
		{
			get { return this.LastName; }
			set { this.LastName = value; }
		}

		string IAddress.Company
		{
			get { return this.Company; }
			set { this.Company = value; }
		}

		string IAddress.StreetAddress
		{
			get { return this.StreetAddress; }
			set { this.StreetAddress = value; }
		}

		string IAddress.City
		{
			get { return this.City; }
			set { this.City = value; }
		}

		string IAddress.State
		{
			get { return this.State; }
			set { this.State = value; }
		}

		string IAddress.Zip
		{
			get { return this.Zip; }
			set { this.Zip = value; }
		}

		string IAddress.Country
		{
			get { return this.Country; }
			set { this.Country = value; }
		}

		object IAddress.UserData
		{
			get { return userData; }
			set { userData = value; }
		}
#endregion

#region internal properties
		internal bool IsDirty
		{
			get { return isDirty; }
			set { isDirty = value; }
		}
#endregion

		/// <summary>
		/// Rebinds each property to a new key; values already stored under the old ids stay in the
		/// helper but are no longer reached through the properties.
		/// </summary>
		internal void SetValueIds(
			RequestValueId idFirstName,
			RequestValueId idLastName,
			RequestValueId idCompany,
			RequestValueId idAddress,
			RequestValueId idCity,
			RequestValueId idState,
			RequestValueId idZip,
			RequestValueId idCountry)
		{
			this.idFirstName = idFirstName;
			this.idLastName = idLastName;
			this.idCompany = idCompany;
			this.idAddress = idAddress;
			this.idCity = idCity;
			this.idState = idState;
			this.idZip = idZip;
			this.idCountry = idCountry;
		}

		internal void SetRequestValues(IBillingRequest request)
		{
			helper.SetRequestValues(request);
		}

		/// <summary>
		/// Copies only ids that have an entry in this helper, so fields never set here keep their
		/// current value in the target. Each copy goes through the target's setter, which marks an
		/// Address target dirty, and a stored value that is not a string arrives as null because of
		/// the as cast.
		/// </summary>
		internal void CopyValuesTo(IAddress to)
		{
			object value;

			if (helper.Values.TryGetValue(idFirstName, out value))
				to.FirstName = value as string;

			if (helper.Values.TryGetValue(idLastName, out value))
				to.LastName = value as string;

			if (helper.Values.TryGetValue(idCompany, out value))
				to.Company = value as string;

			if (helper.Values.TryGetValue(idAddress, out value))
				to.StreetAddress = value as string;

			if (helper.Values.TryGetValue(idCity, out value))
				to.City = value as string;

			if (helper.Values.TryGetValue(idState, out value))
				to.State = value as string;

			if (helper.Values.TryGetValue(idZip, out value))
				to.Zip = value as string;

			if (helper.Values.TryGetValue(idCountry, out value))
				to.Country = value as string;
		}

		/// <summary>
		/// Lock state lives in the helper, so this property and the helper always agree.
		/// </summary>
		internal bool Locked
		{
			get { return helper.Locked; }
			set { helper.Locked = value; }
		}

		/// <summary>
		/// Resets the helper's values and returns UserData to Defaults.UserData; IsDirty and the
		/// value ids are left as they were.
		/// </summary>
		internal void Clear()
		{
			helper.Clear();

			userData = Defaults.UserData;
		}
	}
}
