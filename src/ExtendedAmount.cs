using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Common;

namespace BraneLia.BillIt 
{
	/// <summary>
	///		Represents an extended (tax or discount) amount for an BraneLia payment.
	/// </summary>
	[DefaultMemberAttribute("Amount")]
	[ComVisible(true)]
	[ClassInterface (ClassInterfaceType.None)] 
	[ProgId("BraneLia.BillIt.ExtendedAmount")]
	[GuidAttribute("7F09626F-3DAF-4fc9-B911-0671965DFDC9")] 
	public class ExtendedAmount : Interop.IExtendedAmount
	{
		/// <summary>
		/// Each capture is greedy, so text holding more than two "&lt;|&gt;" separators splits at
		/// the last two; name takes the extra separators.
		/// </summary>
		private const string	ExtendedAmountRegEx = @"(?<name>.*)<\|>(?<description>.*)<\|>(?<amount>.*)";

		private Payment				parent;
		private ExtendedAmountType	amountType;
		private PropertyHelper		helper;
		private RequestValueId		idProperty;
		private RequestValueId		idName;
		private RequestValueId		idDescription;
		private RequestValueId		idAmount;
		private bool				isDirty;
		private	object				userData = String.Empty;

		/// <summary>
		/// Ids start as Unknown until SetValueIds runs, so an amount made by this constructor alone
		/// has no request property to write to.
		/// </summary>
		internal ExtendedAmount()
		{
			this.parent			= null;
			this.amountType 	= ExtendedAmountType.Unknown;
			this.idProperty		= RequestValueId.Unknown;
			this.idName			= RequestValueId.Unknown;
			this.idDescription	= RequestValueId.Unknown;
			this.idAmount		= RequestValueId.Unknown;
			this.isDirty		= false;
		}

		/// <summary>
		/// The parent must be non-null, since its Constraints build the property helper; every
		/// property read or write goes through that helper.
		/// </summary>
		internal ExtendedAmount(Payment parent, ExtendedAmountType amountType)
			: this()
		{
			this.parent			= parent;
			this.amountType		= amountType;

			this.helper			= new PropertyHelper(this.parent.Constraints);
		}

		/// <summary>
		///		Gets the Payment object associated with the ExtendedAmount.
		/// </summary>
		[ComVisible(false)]
		public Payment Parent
		{
			get { return this.parent; }
		}

		/// <summary>
		///		Gets the type of ExtendedAmount.
		/// </summary>
		[ComVisible(false)]
		public ExtendedAmountType ExtendedAmountType
		{
			get { return this.amountType; }
		}

		/// <summary>
		///		Gets or sets the name or title associated with this amount.
		/// </summary>
		[ComVisible(false)]
		public string Name
		{
			get { return (string)this.helper.GetValue(this.idName, String.Empty); }
			set
			{
				this.helper.SetValue(this.idName, value);
				// Any write marks the amount dirty, even when the value is unchanged, so it will
				// be written on the next SetRequestValues.
				this.IsDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the description for this amount.
		/// </summary>
		[ComVisible(false)]
		public string Description
		{
			get { return (string)this.helper.GetValue(this.idDescription, String.Empty); }
			set
			{
				this.helper.SetValue(this.idDescription, value);
				this.IsDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets the amount.
		/// </summary>
		[ComVisible(false)]
		public decimal Amount
		{
			get { return (decimal)this.helper.GetValue(this.idAmount, 0.0M); }
			set
			{
				this.helper.SetValue(this.idAmount, value);
				this.IsDirty = true;
			}
		}

		/// <summary>
		///		Gets or sets opaque user data attached to the ExtendedAmount.
		/// </summary>
		[ComVisible(false)]
		public object UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		#region IExtendedAmount Members

		Interop.IPayment Interop.IExtendedAmount.Parent
		{
			get { return this.parent; }
		}

		int Interop.IExtendedAmount.ExtendedAmountType
		{
			get { return (int)this.amountType; }
		}

		string Interop.IExtendedAmount.Name
		{
			get { return this.Name; }
			set { this.Name = value; }
		}

		string Interop.IExtendedAmount.Description
		{
			get { return this.Description; }
			set { this.Description = value; }
		}

		decimal Interop.IExtendedAmount.Amount
		{
			get { return this.Amount; }
			set { this.Amount = value; }
		}

		object Interop.IExtendedAmount.UserData
		{
			get { return this.userData; }
			set { this.userData = value; }
		}

		#endregion

		#region Internal members

		internal bool IsDirty
		{
			get { return isDirty; }
			set { isDirty = value; }
		}

		internal void SetValueIds(RequestValueId idProperty,
			RequestValueId idName, RequestValueId idDescription,
			RequestValueId idAmount)
		{
			this.idProperty		= idProperty;
			this.idName			= idName;
			this.idDescription	= idDescription;
			this.idAmount		= idAmount;
		}

		/// <summary>
		/// Writes nothing unless the amount is dirty; the dirty flag is not cleared here, so the
		/// caller resets it after sending.
		/// </summary>
		internal void SetRequestValues(IBillingRequest request)
		{
			if (this.IsDirty)
			{
				request.SetProperty(this.idProperty, this.TextValue);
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

		private string TextValue
		{
			get
			{
				// With both texts empty only the bare amount is sent, e.g. 12.5 becomes "12.50";
				// otherwise each part is URI-escaped, so a "<|>" typed in a name cannot be read as
				// a separator.
				string	value = String.Empty;

				// Only use the delimited form if we have some text for at least one of the
				// RequestValueIds that we support.

				if (!String.IsNullOrEmpty(this.Name)
					|| !String.IsNullOrEmpty(this.Description))
				{
					// For example, name "Sales tax", description empty and amount 3 give
					// "Sales%20tax<|><|>3.00".
					value = String.Format("{0}<|>{1}<|>{2}",
						Uri.EscapeDataString(this.Name),
						Uri.EscapeDataString(this.Description),
						Uri.EscapeDataString(this.Amount.ToString("F2", CultureInfo.InvariantCulture)));
				}
				else
				{
					// "F2" rounds to two places, with '.' as the decimal separator in every culture.
					value = this.Amount.ToString("F2", CultureInfo.InvariantCulture);
				}

				return value;
			}
			set
			{
				this.SetFromString(value);
			}
		}

		private void SetFromString(string text)
		{
			Regex			rx = new Regex(ExtendedAmountRegEx);
			// Text without both separators does not match and is refused.
			Match			match = rx.Match(text);

			if (match.Success)
			{
				// Parts are taken as they stand and not unescaped, so an escaped name read back
				// keeps its percent codes.
				this.Name			= match.Groups["name"].Value;
				this.Description	= match.Groups["description"].Value;
				// decimal.Parse reads '.' as the decimal separator in every culture and throws
				// FormatException on text that is not a number.
				this.Amount			= decimal.Parse(match.Groups["amount"].Value, CultureInfo.InvariantCulture);
				this.IsDirty		= true;
			}
			else
			{
				throw new ArgumentException("Invalid value passed to ExtendedAmount.TextValue.");
			}
		}

		#endregion
	}
}
