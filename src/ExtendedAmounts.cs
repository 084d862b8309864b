using System;
using System.Collections;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt 
{
	/// <summary>
	/// Contains a collection of ExtendedAmount objects.
	/// </summary>
	[ClassInterface (ClassInterfaceType.None)]
	[ComVisible(true)]
	[ProgId("BraneLia.BillIt.ExtendedAmounts")]
	[GuidAttribute("C3A6BBBF-F05D-41B6-ABF1-30A90FF72B77")]
	[ComDefaultInterface(typeof(Interop.IExtendedAmounts))]
	public class ExtendedAmounts : System.Collections.ArrayList, Interop.IExtendedAmounts
	{
		private Payment				parent;
		private ExtendedAmountType	amountType;

		private RequestValueId		idProperty;
		private RequestValueId		idName;
		private RequestValueId		idDescription;
		private RequestValueId		idAmount;
		private bool				isDirty;
		private	object				userData = String.Empty;

		/// <summary>
		/// Ids stay at their default until SetValueIds runs, and Add copies whatever ids are set at
		/// that moment into each new item.
		/// </summary>
		internal ExtendedAmounts()
		{
			this.parent = null;
		}

		internal ExtendedAmounts(Payment parent)
		{
			this.parent = parent;
			this.isDirty = false;
		}

		/// <summary>
		/// Chains to the parameterless constructor, which sets parent to null before it is set
		/// here.
		/// </summary>
		internal ExtendedAmounts(Payment parent, ExtendedAmountType amountType)
			: this()
		{
			this.parent			= parent;
			this.amountType		= amountType;
		}


		/// <summary>
		///		Gets the Payment object associated with this collection.
		/// </summary>
		[ComVisible(false)]
		public virtual Payment Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		///		Gets the ExtendedAmountType for this collection.
		/// </summary>
		[ComVisible(false)]
		public virtual ExtendedAmountType ExtendedAmountType
		{
			get { return this.amountType; }
		}

		/// <summary>
		///		Gets the total amount for all the extended amounts in this collection.
		/// </summary>
		[ComVisible(false)]
		public virtual decimal TotalAmount
		{
			get
			{
				decimal total = 0.0M;

				// Casting each element to ExtendedAmount throws InvalidCastException if the list
				// holds anything else; a null element makes item.Amount throw. An empty list
				// totals 0.
				foreach (ExtendedAmount item in this)
				{
					total += item.Amount;
				}

				return total;
			}
		}

		/// <summary>
		///		Gets or sets an ExtendedAmount from the ExtendedAmounts collection.
		/// </summary>
		public new ExtendedAmount this[int index]
		{
			get
			{
				return base[index] as ExtendedAmount;
			}
			set
			{
				// Replacing an item marks the collection dirty but does not mark the new item
				// dirty.
				base[index] = value;
				this.IsDirty = true;
			}
		}

		/// <summary>
		///		Provides access to a user object that can contain context-specific 
		///		information about the ExtendedAmounts collection.
		/// </summary>
		[ComVisible(false)]
		public virtual object UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		/// <summary>
		///		Adds an extended amount to the collection.
		/// </summary>
		/// <param name="amount">
		///		The amount of the new extended amount item.
		/// </param>
		/// <param name="name">
		///		The name or title to attach to the amount.
		/// </param>
		/// <param name="description">
		///		The description to attach to the amount.
		/// </param>
		/// <returns>
		///		An ExtendedAmount object built from the passed parameters and added to 
		///		the collection.
		/// </returns>
		[ComVisible(false)]
		public virtual ExtendedAmount Add(decimal amount, string name, string description)
		{
			// Items take the collection's parent, so that parent must be non-null, because the
			// item constructor reads its Constraints.
			ExtendedAmount newItem = new ExtendedAmount(this.parent, this.amountType);

			// Ids must be set before Add, since items do not see later calls to SetValueIds on the
			// collection.
			newItem.SetValueIds(this.idProperty, this.idName,
				this.idDescription, this.idAmount);

			// Amount is set first; each setter marks the new item dirty, so a fresh item is always
			// written on the next request.
			newItem.Amount = amount;
			newItem.Name = name;
			newItem.Description = description;
			this.isDirty = true;

			base.Add(newItem);

			return newItem;
		}

		#region IExtendedAmounts Members

		int Interop.IExtendedAmounts.Count
		{
			get { return base.Count; }
		}

		Interop.IPayment Interop.IExtendedAmounts.Parent
		{
			get { return this.parent; }
		}

		Interop.IExtendedAmount Interop.IExtendedAmounts.this[int index]
		{
			get { return (Interop.IExtendedAmount)base[index]; }
		}

		int Interop.IExtendedAmounts.ExtendedAmountType
		{
			get { return (int)this.ExtendedAmountType; }
		}

		decimal Interop.IExtendedAmounts.TotalAmount
		{
			// Marshalled as COM Currency, which keeps four decimal places and a narrower range
			// than decimal.
			[return: MarshalAs(UnmanagedType.Currency)]
			get { return this.TotalAmount; }
		}

		object Interop.IExtendedAmounts.UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		IEnumerator Interop.IExtendedAmounts.GetEnumerator()
		{
			return base.GetEnumerator();
		}

		[DispId(3)]
		Interop.IExtendedAmount Interop.IExtendedAmounts.Add([MarshalAs(UnmanagedType.Currency)]decimal Amount,
			[Optional][DefaultParameterValue(null)]string Name,
			[Optional][DefaultParameterValue(null)]string Description)
		{
			return this.Add(Amount, Name, Description);
		}

		#endregion

		#region Internal members

		internal virtual bool IsDirty
		{
			// The collection counts as dirty if its own flag or any item's flag is set.
			get
			{
				bool dirty = this.isDirty;

				if (!dirty)
				{
					foreach (ExtendedAmount item in this)
					{
						if (item.IsDirty)
						{
							dirty = true;
							break;
						}
					}
				}

				return dirty;
			}
			set
			{
				// Clearing cascades to every item, while setting true marks only the collection
				// and leaves items as they were.
				if (!value)
				{
					foreach (ExtendedAmount item in this)
					{
						item.IsDirty = value;
					}
				}

				this.isDirty = value;
			}
		}

		/// <summary>
		/// Rebuilds the target from values alone, so the copies take the target's parent, type ids
		/// and fresh dirty flags, and user data is not carried over.
		/// </summary>
		internal void CopyTo(ExtendedAmounts target)
		{
			target.Clear();

			foreach (ExtendedAmount item in this)
			{
				target.Add(item.Amount, item.Name, item.Description);
			}
		}
		internal virtual void SetValueIds(RequestValueId idProperty,
			RequestValueId idName, RequestValueId idDescription,
			RequestValueId idAmount)
		{
			this.idProperty		= idProperty;
			this.idName			= idName;
			this.idDescription	= idDescription;
			this.idAmount		= idAmount;
		}

		/// <summary>
		/// Only dirty items are written; each item writes its own property id, so items sharing one
		/// id write to the same property in list order.
		/// </summary>
		internal virtual void SetRequestValues(IBillingRequest request)
		{
			foreach (ExtendedAmount item in this)
			{
				item.SetRequestValues(request);
			}
		}

		internal virtual void SetLocked(bool locked)
		{
			foreach (ExtendedAmount item in this)
			{
				item.Locked = locked;
			}
		}
		#endregion
	}

	/// <summary>
	///		The ExtendedAmounts that a Payment holds for its tax, freight and duty.
	/// </summary>
	[ComVisible(false)]
	public class ExtendedAmountsArray : ExtendedAmounts
	{
		internal ExtendedAmountsArray(Payment parent, ExtendedAmountType amountType)
			: base(parent, amountType)
		{}
	}
}
