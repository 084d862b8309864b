using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using BraneLia.BillIt.Common;
using BraneLia.BillIt.Interop;

namespace BraneLia.BillIt
{
	/// <summary>
	/// What the gateway answered to a payment or subscription. COM clients see only IResponse;
	/// the typed members are reached from COM through the explicit interface members below.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None), ProgId("BraneLia.BillIt.Response"), Guid("A7165B75-F432-4F0F-A328-5F4B2D028EFD")]
	public class Response : IResponse
	{
		private object parent;
		private IBillingResponse response;
		private ResponseValues values;
		private ResponseMessages messages;
		private object userData = String.Empty;

		internal Response(object parent, IBillingResponse response)
		{
			this.parent = parent;
			this.response = response;

			values = new ResponseValues(this);
			foreach (KeyValuePair<string, object> pair in response.Values)
			{
				values.Add(new ResponseValue(this, pair.Key, pair.Value));
			}

			messages = new ResponseMessages(this);
			foreach (KeyValuePair<string, string> pair in response.Messages)
			{
				messages.Add(new ResponseMessage(this, pair.Key, pair.Value));
			}
		}

		/// <summary>
		/// The Payment or Subscription that was submitted.
		/// </summary>
		[ComVisible(false)]
		public object Parent
		{
			get { return parent; }
		}

		[ComVisible(false)]
		public bool ErrorsOccurred
		{
			get { return response.ErrorsOccurred; }
		}

		[ComVisible(false)]
		public ResultValue Result
		{
			get { return response.Result; }
		}

		[ComVisible(false)]
		public string ReasonCode
		{
			get { return response.ReasonCode; }
		}

		[ComVisible(false)]
		public string ReasonText
		{
			get { return response.ReasonText; }
		}

		[ComVisible(false)]
		public string ApprovalCode
		{
			get { return response.ApprovalCode; }
		}

		/// <summary>
		/// For a new subscription this is the subscription's id.
		/// </summary>
		[ComVisible(false)]
		public string TransactionId
		{
			get { return response.TransactionId; }
		}

		[ComVisible(false)]
		public ResponseValues Values
		{
			get { return values; }
		}

		[ComVisible(false)]
		public ResponseMessages Messages
		{
			get { return messages; }
		}

		[ComVisible(false)]
		public string ResponseText
		{
			get { return response.ResponseText; }
		}

		[ComVisible(false)]
		public object UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		/// <summary>
		/// NoneReturned when the reply carries no hash, NoMatch when it fails to match the one made
		/// with hashKey.
		/// </summary>
		[ComVisible(false)]
		public HashResult ValidateHash(string hashKey)
		{
			return response.ValidateHash(HashType.AuthorizeNetMD5, hashKey);
		}

		#region IResponse Members

		object IResponse.Parent
		{
			get { return Parent; }
		}

		bool IResponse.ErrorsOccurred
		{
			get { return ErrorsOccurred; }
		}

		int IResponse.Result
		{
			get { return (int)Result; }
		}

		string IResponse.ReasonCode
		{
			get { return ReasonCode; }
		}

		string IResponse.ReasonText
		{
			get { return ReasonText; }
		}

		string IResponse.ApprovalCode
		{
			get { return ApprovalCode; }
		}

		string IResponse.TransactionId
		{
			get { return TransactionId; }
		}

		IResponseValues IResponse.Values
		{
			get { return Values; }
		}

		IResponseMessages IResponse.Messages
		{
			get { return Messages; }
		}

		string IResponse.ResponseText
		{
			get { return ResponseText; }
		}

		object IResponse.UserData
		{
			get { return userData; }
			set { userData = value; }
		}

		int IResponse.ValidateHash(string hashKey)
		{
			return (int)ValidateHash(hashKey);
		}

		#endregion
	}
}
