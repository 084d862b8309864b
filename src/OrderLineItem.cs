using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Web;

using Microsoft.Win32;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt 
{
	/// <summary>
	///		Represents a line item for an BraneLia payment order list.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface (ClassInterfaceType.None)]
	[ProgId("BraneLia.BillIt.OrderLineItem")]
	[GuidAttribute("1F6F1B1E-E9F3-4f75-A507-3BE6EE7183E0")]
	public class OrderLineItem : Interop.IOrderLineItem
	{
		private	Payment		parent;
		private	PropertyHelper	helper;
		private	bool		isDirty;
		private	object		userData = String.Empty;

		internal OrderLineItem()
		{
			this.parent		= null;
			this.isDirty	= false;
		}

		/// <summary>
		/// The parent must be non-null, since its Constraints build the helper that backs every
		/// property.
		/// </summary>
		internal OrderLineItem(Payment parent)
			: this()
		{
			this.parent = parent;
			this.helper	= new PropertyHelper(parent.Constraints);
		}

		/// <summary>
		///		Gets the Payment object associated with this OrderLineItem.
		/// </summary>
		public Payment Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		///		Gets or sets the ID for this line item.
		/// </summary>
		public string ID
		{
			get
			{
				return (string)this.helper.GetValue(RequestValueId.OrderLineItemID,
					String.Empty);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemID, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the name for this line item.
		/// </summary>
		public string Name
		{
			get
			{
				return (string)this.helper.GetValue(RequestValueId.OrderLineItemName,
					String.Empty);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemName, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the description for this line item.
		/// </summary>
		public string Description
		{
			get
			{
				return (string)this.helper.GetValue(RequestValueId.OrderLineItemDescription,
					String.Empty);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemDescription, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the quantity for this line item.
		/// </summary>
		public double Quantity
		{
			get
			{
				return (double)this.helper.GetValue(RequestValueId.OrderLineItemQuantity,
					0.0);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemQuantity, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the unit price for this line item.
		/// </summary>
		public decimal UnitPrice
		{
			get
			{
				return (decimal)this.helper.GetValue(RequestValueId.OrderLineItemUnitPrice,
					0.0M);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemUnitPrice, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets whether this line item is taxable or not.
		/// </summary>
		public bool IsTaxable
		{
			get
			{
				return (bool)this.helper.GetValue(RequestValueId.OrderLineItemIsTaxable,
					false);
			}
			set
			{
				this.helper.SetValue(RequestValueId.OrderLineItemIsTaxable, value);
				this.isDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets opaque user data attached to this line item.
		/// </summary>
		[ComVisible(false)]
		public object UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		#region IOrderLineItem Members

		Interop.IPayment Interop.IOrderLineItem.Parent
		{
			get { return this.Parent; }
		}

		string Interop.IOrderLineItem.ID
		{
			get { return this.ID; }
			set { this.ID = value; }
		}

		string Interop.IOrderLineItem.Name
		{
			get { return this.Name; }
			set { this.Name = value; }
		}

		string Interop.IOrderLineItem.Description
		{
			get { return this.Description; }
			set { this.Description = value; }
		}

		double Interop.IOrderLineItem.Quantity
		{
			get { return this.Quantity; }
			set { this.Quantity = value; }
		}

		decimal Interop.IOrderLineItem.UnitPrice
		{
			get { return this.UnitPrice; }
			set { this.UnitPrice = value; }
		}

		bool Interop.IOrderLineItem.IsTaxable
		{
			get { return this.IsTaxable; }
			set { this.IsTaxable = value; }
		}

		object Interop.IOrderLineItem.UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		#endregion

		#region Internal members

		internal string TextValue
		{
			get
			{
				// Six escaped fields separated by "<|>"; the taxable flag is not escaped and is
				// written with bool.ToString as "True" or "False".
				string value = "{0}<|>{1}<|>{2}<|>{3}<|>{4}<|>{5}";

				// Quantity 2, unit price 9.5 and taxable give "...<|>2.00<|>9.50<|>True"; quantity
				// is rounded to two places here even though the stored double keeps more.
				return String.Format(value,
					Uri.EscapeDataString(this.ID),
					Uri.EscapeDataString(this.Name),
					Uri.EscapeDataString(this.Description),
					Uri.EscapeDataString(this.Quantity.ToString("F2", CultureInfo.InvariantCulture)),
					Uri.EscapeDataString(this.UnitPrice.ToString("F2", CultureInfo.InvariantCulture)),
					this.IsTaxable);
			}
		}

		internal bool IsDirty
		{
			get { return this.isDirty; }
			set { this.isDirty = value; }
		}

		internal void SetRequestValues(IBillingRequest request)
		{
			// All dirty items write to the single OrderLineItems property, so each call writes
			// that property again, in list order.
			if (this.isDirty)
			{
				request.SetProperty(RequestValueId.OrderLineItems, this.TextValue);
			}
		}

		internal bool Locked
		{
			get { return this.helper.Locked; }
			set { this.helper.Locked = value; }
		}

		internal void Clear()
		{
			this.helper.Clear();
			// Clear resets values and user data but leaves IsDirty as it was.
			this.userData	= Defaults.UserData;
		}

		#endregion
	}
}
