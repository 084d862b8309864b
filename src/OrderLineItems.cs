using System;
using System.Runtime.InteropServices;
using System.Collections;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt 
{
	/// <summary>
	///		Contains a strongly-typed collection of OrderLineItem objects.
	/// </summary>
	[ClassInterface (ClassInterfaceType.None)] 
	[ProgId("BraneLia.BillIt.OrderLineItems")]
	[GuidAttribute("3D411EB7-6AA8-4897-99DC-6CD9777987AD")]
	[ComDefaultInterface(typeof(Interop.IOrderLineItems))]
	[ComVisible(true)]
	public class OrderLineItems : System.Collections.ArrayList, Interop.IOrderLineItems
	{
		private Payment	parent;
		private	bool	isDirty;
		private	object	userData = String.Empty;

		internal OrderLineItems()
		{
			this.parent = null;
			this.isDirty = false;
		}

		/// <summary>
		/// isDirty is not assigned here and so keeps its default of false.
		/// </summary>
		internal OrderLineItems(Payment parent)
		{
			this.parent = parent;
		}

		/// <summary>
		///		Gets the Payment object associated with this collection. 
		/// </summary>
		[ComVisible(false)]
		public Payment Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		///		Gets or sets a specific OrderLineItem from the collection.
		/// </summary>
		public new OrderLineItem this[int index] 
		{
			get
			{
				return base[index] as OrderLineItem;
			}
			set 
			{
				base[index] = value;
				this.IsDirty = true;
			}
		}


		/// <summary>
		///		Gets the total amount of all the OrderLineItems in the collection.
		/// </summary>
		[ComVisible(false)]
		public decimal TotalAmount
		{
			get
			{
				decimal	amount = 0.0M;

				foreach (OrderLineItem item in this)
				{
					// Quantity is a double cast to decimal before multiplying, so 1.5 at 2.00
					// gives 3.00; a NaN or infinite quantity makes the cast throw
					// OverflowException.
					amount += (decimal)item.Quantity * item.UnitPrice;
				}

				return amount;
			}
		}

		/// <summary>
		///		Gets or sets opaque user data attached to this collection.
		/// </summary>
		[ComVisible(false)]
		public object UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		/// <summary>
		///		Adds an OrderLineItem to the collection.
		/// </summary>
		/// <param name="id">
		///		The ID value to attach to the new OrderLineItem.
		/// </param>
		/// <param name="name">
		///		The name value to attach to the new OrderLineItem.
		/// </param>
		/// <param name="description">
		///		The description value to attach to the new OrderLineItem.
		/// </param>
		/// <param name="quantity">
		///		The quantity value to attach to the new OrderLineItem.
		/// </param>
		/// <param name="unitPrice">
		///		The unitPrice value to attach to the new OrderLineItem.
		/// </param>
		/// <param name="isTaxable">
		///		The isTaxable value to attach to the new OrderLineItem.
		/// </param>
		/// <returns>
		///		The OrderLineItem added to the collection.
		/// </returns>
		[ComVisible(false)]
		public OrderLineItem Add(string id, string name, string description, double quantity,
			decimal unitPrice, bool isTaxable)
		{
			OrderLineItem	newItem;

			// Items take this collection's parent, which must be non-null for the item
			// constructor.
			newItem = new OrderLineItem(parent);
			newItem.ID = id;
			newItem.Name = name;
			newItem.Description = description;
			newItem.Quantity = quantity;
			newItem.UnitPrice = unitPrice;
			newItem.IsTaxable = isTaxable;

			base.Add(newItem);

			// The collection flag is set after the append, and each property setter has already
			// marked the new item dirty.
			this.isDirty = true;

			return newItem;
		}

		#region IOrderLineItems Members

		int Interop.IOrderLineItems.Count
		{
			get { return base.Count; }
		}

		Interop.IPayment Interop.IOrderLineItems.Parent
		{
			get { return this.parent; }
		}

		Interop.IOrderLineItem Interop.IOrderLineItems.this[int index]
		{
			get { return (Interop.IOrderLineItem)base[index]; }
		}


		decimal Interop.IOrderLineItems.TotalAmount
		{
			[return: MarshalAs(UnmanagedType.Currency)]
			get { return this.TotalAmount; }
		}

		object Interop.IOrderLineItems.UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		IEnumerator Interop.IOrderLineItems.GetEnumerator()
		{
			return base.GetEnumerator();
		}

		/// <summary>
		/// UnitPrice carries no default value, so a COM caller that omits it passes the
		/// marshaller's missing-argument value.
		/// </summary>
		Interop.IOrderLineItem Interop.IOrderLineItems.Add(
			[Optional][DefaultParameterValue(null)]string ID,
			[Optional][DefaultParameterValue(null)]string Name,
			[Optional][DefaultParameterValue(null)]string Description,
			[Optional][DefaultParameterValue(0.0)]double Quantity,
			[Optional][MarshalAs(UnmanagedType.Currency)]decimal UnitPrice,
			[Optional][DefaultParameterValue(false)]bool IsTaxable)
		{
			return this.Add(ID, Name, Description, Quantity, UnitPrice, IsTaxable);
		}

		#endregion

		#region Internal Members

		internal virtual bool IsDirty
		{
			get
			{
				bool	dirty = this.isDirty;

				if (!dirty)
				{
					foreach (OrderLineItem item in this)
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
				if (!value)
				{
					foreach (OrderLineItem item in this)
					{
						item.IsDirty = value;
					}
				}

				this.isDirty = value;
			}
		}

		/// <summary>
		/// Copies values only: the target keeps its own parent, and user data is not copied.
		/// Clearing the target first means an empty source leaves the target empty.
		/// </summary>
		internal void CopyTo(OrderLineItems target)
		{
			target.Clear();

			foreach (OrderLineItem item in this)
			{
				target.Add(item.ID, item.Name, item.Description, item.Quantity,
					item.UnitPrice, item.IsTaxable);
			}
		}

		internal virtual void SetRequestValues(IBillingRequest request)
		{
			foreach (OrderLineItem item in this)
			{
				item.SetRequestValues(request);
			}
		}

		internal virtual void SetLocked(bool locked)
		{
			foreach (OrderLineItem item in this)
			{
				item.Locked = locked;
			}
		}
		#endregion
	}

	/// <summary>
	///		Contains a strongly-typed collection of OrderLineItem objects that is bindable
	///		to an .NET Windows Forms data grid.
	/// </summary>
	[ComVisible(false)]
	public class OrderLineItemsArray : OrderLineItems
	{
		/// <summary>
		/// Chains with a null parent, so Add(string, ...) on this instance fails when building
		/// items, while Add(object) does not build items and still works.
		/// </summary>
		internal OrderLineItemsArray() : this(null)
		{}

		internal OrderLineItemsArray(Payment parent)
			: base(parent)
		{}

		/// <summary>
		///		Gets or sets a specific OrderLineItem from the collection.
		/// </summary>
		public new object this[int index] 
		{
			get
			{
				return base[index];
			}
			set 
			{
				// Anything other than an OrderLineItem is stored as null, which later makes
				// TotalAmount and SetRequestValues throw on that slot.
				base[index] = value as OrderLineItem;
				this.IsDirty = true;
			}
		}

		/// <summary>
		/// Adds an object to the end of the System.Collections.ArrayList.
		/// </summary>
		/// <param name="value">The System.Object to be added to the end of the System.Collections.ArrayList. The value can be null.</param>
		/// <returns>The System.Collections.ArrayList index at which the value has been added.</returns>
		public override int Add(object value)
		{
			// Each override marks the collection dirty before changing the list, so a data grid
			// edit is recorded even if the base call then throws.
			this.IsDirty = true;

			// The object is stored without a type check; only OrderLineItem instances work with
			// TotalAmount, SetRequestValues and SetLocked, which cast each element.
			return base.Add(value);
		}

		/// <summary>
		/// Adds the elements of an System.Collections.ICollection to the end of the System.Collections.ArrayList.
		/// </summary>
		/// <param name="c">The System.Collections.ICollection whose elements should be added to the end of the System.Collections.ArrayList. The collection itself cannot be null, but it can contain elements that are null.</param>
		/// <exception cref="System.ArgumentNullException">c is null.</exception>
		public override void AddRange(ICollection c)
		{
			this.IsDirty = true;

			base.AddRange(c);
		}

		/// <summary>
		/// Removes all elements from the System.Collections.ArrayList.
		/// </summary>
		public override void Clear()
		{
			// Removed items are no longer walked, so marking the collection dirty here is what
			// records that the list was emptied.
			this.IsDirty = true;

			base.Clear();

			// User data is reset after the list is cleared. CopyTo calls Clear on its target, so
			// copying into this type also resets its user data.
			this.UserData = Defaults.UserData;
		}

		/// <summary>
		/// Inserts an element into the System.Collections.ArrayList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The System.Object to insert. The value can be null.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- index is greater than System.Collections.ArrayList.Count.</exception>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.-or- The System.Collections.ArrayList has a fixed size.</exception>
		public override void Insert(int index, object value)
		{
			this.IsDirty = true;

			base.Insert(index, value);
		}

		/// <summary>
		/// Inserts the elements of a collection into the System.Collections.ArrayList at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the new elements should be inserted.</param>
		/// <param name="c">The System.Collections.ICollection whose elements should be inserted into the System.Collections.ArrayList. The collection itself cannot be null, but it can contain elements that are null.</param>
		/// <exception cref="System.ArgumentNullException">c is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- index is greater than System.Collections.ArrayList.Count.</exception>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.-or- The System.Collections.ArrayList has a fixed size.</exception>
		public override void InsertRange(int index, ICollection c)
		{
			this.IsDirty = true;

			base.InsertRange(index, c);
		}


		/// <summary>
		/// Removes the first occurrence of a specific object from the System.Collections.ArrayList.
		/// </summary>
		/// <param name="obj">The System.Object to remove from the System.Collections.ArrayList. The value can be null.</param>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.-or- The System.Collections.ArrayList has a fixed size.</exception>
		public override void Remove(object obj)
		{
			this.IsDirty = true;

			base.Remove(obj);
		}

		/// <summary>
		/// Removes the element at the specified index of the System.Collections.ArrayList.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- index is equal to or greater than System.Collections.ArrayList.Count.</exception>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.-or- The System.Collections.ArrayList has a fixed size.</exception>
		public override void RemoveAt(int index)
		{
			this.IsDirty = true;

			base.RemoveAt(index);
		}

		/// <summary>
		/// Removes a range of elements from the System.Collections.ArrayList.
		/// </summary>
		/// <param name="index">The zero-based starting index of the range of elements to remove.</param>
		/// <param name="count">The number of elements to remove.</param>
		/// <exception cref="System.ArgumentException">The collection is read-only.-or- The collection has a fixed size.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- count is less than zero.</exception>
		/// <exception cref="System.ArgumentException">index and count do not denote a valid range of elements in the System.Collections.ArrayList.</exception>
		public override void RemoveRange(int index, int count)
		{
			this.IsDirty = true;

			base.RemoveRange(index, count);
		}

		/// <summary>
		/// Reverses the order of the elements in the entire System.Collections.ArrayList.
		/// </summary>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.</exception>
		public override void Reverse()
		{
			// Reordering marks the collection dirty even though no item changed, so the next write
			// goes out in the new order.
			this.IsDirty = true;

			base.Reverse();
		}

		/// <summary>
		/// Reverses the order of the elements in the specified range.
		/// </summary>
		/// <param name="index">The zero-based starting index of the range to reverse.</param>
		/// <param name="count">The number of elements in the range to reverse.</param>
		/// <exception cref="System.ArgumentException">The collection is read-only.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- count is less than zero.</exception>
		/// <exception cref="System.ArgumentException">index and count do not denote a valid range of elements in the System.Collections.ArrayList.</exception>
		public override void Reverse(int index, int count)
		{
			this.IsDirty = true;

			base.Reverse(index, count);
		}

		/// <summary>
		/// Copies the elements of a collection over a range of elements in the System.Collections.ArrayList.
		/// </summary>
		/// <param name="index">The zero-based System.Collections.ArrayList index at which to start copying the elements of c.</param>
		/// <param name="c">The System.Collections.ICollection whose elements should be copied to the System.Collections.ArrayList. The collection itself cannot be null, but it can contain elements that are null.</param>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.</exception>
		/// <exception cref="System.ArgumentNullException">c is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- index plus the number of elements in c is greater than System.Collections.ArrayList.Count.</exception>
		public override void SetRange(int index, ICollection c)
		{
			this.IsDirty = true;

			base.SetRange(index, c);
		}

		/// <summary>
		/// Sorts the elements in the entire System.Collections.ArrayList.
		/// </summary>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.</exception>
		public override void Sort()
		{
			this.IsDirty = true;

			// Sort with no comparer needs every element to implement IComparable, which
			// OrderLineItem does not, so on two or more items it throws after the dirty flag is
			// already set.
			base.Sort();
		}

		/// <summary>
		/// Sorts the elements in the entire System.Collections.ArrayList using the specified System.Collections.IComparer.
		/// </summary>
		/// <param name="comparer">The System.Collections.IComparer implementation to use when comparing elements, or null to use the System.IComparable implementation of each element.</param>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.</exception>
		/// <exception cref="System.InvalidOperationException">comparer is null, and one or more elements in the System.Collections.ArrayList do not implement the System.IComparable interface.</exception>
		/// <exception cref="System.ArgumentException">The implementation of comparer caused an error during the sort.</exception>
		public override void Sort(IComparer comparer)
		{
			this.IsDirty = true;

			base.Sort(comparer);
		}

		/// <summary>
		/// Sorts the elements in a range of elements in System.Collections.ArrayList using the specified System.Collections.IComparer.
		/// </summary>
		/// <param name="index">The zero-based starting index of the range to sort.</param>
		/// <param name="count">The length of the range to sort.</param>
		/// <param name="comparer">The System.Collections.IComparer implementation to use when comparing elements, or null to use the System.IComparable implementation of each element.</param>
		/// <exception cref="System.NotSupportedException">The System.Collections.ArrayList is read-only.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">index is less than zero-or- count is less than zero.</exception>
		/// <exception cref="System.ArgumentException">index and count do not specify a valid range in the System.Collections.ArrayList.-or- comparer is null, and one or more elements in the System.Collections.ArrayList do not implement the System.IComparable interface.</exception>
		/// <exception cref="System.InvalidOperationException">comparer is null, and one or more elements in the System.Collections.ArrayList do not implement the System.IComparable interface.</exception>
		/// <exception cref="System.ArgumentException">The implementation of comparer caused an error during the sort.</exception>
		public override void Sort(int index, int count, IComparer comparer)
		{
			this.IsDirty = true;

			base.Sort(index, count, comparer);
		}
	}
}
