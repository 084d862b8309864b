using System;
using System.Collections.Generic;
using System.Text;
using BraneLia.BillIt.Common;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;


namespace BraneLia.BillIt.AuthorizeNet
{
	/// <summary>
	/// Provides methods and properties to access the result
	/// of performing an AIM payment request.
	/// </summary>
	internal class AimResponse : IBillingResponse
	{
		#region Private Values

		/// <summary>
		/// Field names in reply order, shared by every instance. A name's position here is the
		/// field's position in the reply, so the index lookups below depend on this order.
		/// </summary>
		static List<string> valueNames;

		AimPaymentRequest parent;
		string responseText;
		Dictionary<string, object> values;
		List<KeyValuePair<string, string>> messages;
		bool errorsOccurred;
		ResultValue result;
		string reasonCode;
		string reasonText;
		string approvalCode;
		string transactionID;

		#endregion

		#region Constructor(s)

		internal AimResponse()
		{
			this.parent = null;
			this.responseText = string.Empty;
			this.values = new Dictionary<string, object>();
			this.messages = new List<KeyValuePair<string, string>>();

			InitializeResponseValueNames();
			this.errorsOccurred = false;
			this.result = ResultValue.Unknown;
		}

		internal AimResponse(AimPaymentRequest parent)
			: this()
		{
			this.parent = parent;
		}

		internal AimResponse(AimPaymentRequest parent, string responseText)
			: this(parent)
		{
			this.responseText = responseText;
			ParseResponse();
		}

		#endregion

		#region IBillingResponse Interface

		/// <summary>
		/// Gets a reference to the request associated with this response
		/// </summary>
		public IBillingRequest Parent { get { return this.parent; } }

		/// <summary>
		/// Gets a boolean indicating whether any errors occurred processing the request
		/// </summary>
		public bool ErrorsOccurred { get { return errorsOccurred; } }

		/// <summary>
		/// Gets the result of the operation
		/// </summary>
		public ResultValue Result { get { return result; } }

		/// <summary>
		/// Gets the Reason Code returned as a result of the opeation
		/// </summary>
		public string ReasonCode { get { return reasonCode; } }

		/// <summary>
		/// Gets the Reason Text usually corresponding the the result text
		/// returned as a result of the operation
		/// </summary>
		public string ReasonText { get { return reasonText; } }

		/// <summary>
		/// Gets the Approval Code returned as a result of the operation
		/// </summary>
		public string ApprovalCode { get { return approvalCode; } }

		/// <summary>
		/// Gets the Transaction Id generated as a result of the operation
		/// </summary>
		public string TransactionId { get { return transactionID; } }

		/// <summary>
		/// Gets a reference to the dictionary containing all key
		/// values returned from the request
		/// </summary>
		public Dictionary<string, object> Values { get { return values; } }

		/// <summary>
		/// Gets a reference to a collection of name value pairs describing
		/// any error messages returned from the request
		/// </summary>
		public List<KeyValuePair<string, string>> Messages { get { return messages; } }

		/// <summary>
		/// Gets the raw text returned from the request
		/// </summary>
		public string ResponseText { get { return responseText; } }

		/// <summary>
		/// Validates a hash value passed in as a result of the request
		/// </summary>
		/// <param name="hashType">The hash type used</param>
		/// <param name="hashKey">The hash key used to generate the original hash value</param>
		/// <returns>
		/// HashResult.Success if the hash is valid, HashResult.NoMatch if not.
		/// </returns>
		public HashResult ValidateHash(HashType hashType, string hashKey)
		{
			// Only the MD5 scheme is checked; every other hash type returns NotSupported without
			// reading the reply.
			if (HashType.AuthorizeNetMD5 == hashType)
			{
				return ValidateMD5Hash(hashType, hashKey);
			}
			else
			{
				return HashResult.NotSupported;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Names each field by its position. The first 68 fields take names from valueNames, and
		/// any beyond get Custom1, Custom2 and so on. The reply must hold at least seven fields, or
		/// the lookups below throw KeyNotFoundException.
		/// </summary>
		void ParseResponse()
		{
			int nextName = 0;
			int customId = 1;
			this.values.Clear();

			List<string> list = TokenizeResponseText();

			string name;
			foreach (string token in list)
			{
				name = string.Empty;
				if (nextName < valueNames.Count)
				{
					name = valueNames[nextName++];
				}
				else
				{
					name = string.Format("Custom{0}", customId++);
				}

				values.Add(name, token);
			}

			// The reason is also the response's one message.
			reasonCode = (string)values[valueNames[AimResponseIndex.ReasonCode]];
			reasonText = (string)values[valueNames[AimResponseIndex.ReasonText]];
			approvalCode = (string)values[valueNames[AimResponseIndex.ApprovalCode]];
			transactionID = (string)values[valueNames[AimResponseIndex.TransactionID]];
			messages.Add(new KeyValuePair<string, string>(reasonCode, reasonText));

			// Field 0 alone decides Result and ErrorsOccurred.
			ProcessResponseCode((string)values[valueNames[AimResponseIndex.Code]]);
		}

		List<string> TokenizeResponseText()
		{
			List<string> tokenList = new List<string>();

			string token;
			int startIndex = 0;
			do
			{
				token = NextToken(this.responseText, ref startIndex);
				if (null != token)
				{
					tokenList.Add(token);
				}
			}
			while (null != token);

			return tokenList;
		}

		enum LexState { NoState, InToken, Escaped, EndToken, ERROR };
		/// <summary>
		/// Reads one field from startIndex and moves startIndex past it, returning null once
		/// startIndex reaches the end. Each field is wrapped in '|' and fields are separated by
		/// ','. Inside a field a backslash makes the next '\' or '|' literal. For "|1|,|a\|b|" the
		/// first call returns "1" and leaves startIndex at 3, and the second skips the comma,
		/// returns "a|b" and leaves startIndex at 10.
		/// </summary>
		string NextToken(string input, ref int startIndex)
		{
			if (startIndex >= input.Length)
			{
				return null;
			}

			char[] inputChars = input.Substring(startIndex).ToCharArray();
			StringBuilder builder = new StringBuilder();
			LexState state = LexState.NoState;

			int i;
			for (i = 0; i < inputChars.Length; i++)
			{
				char inChar = inputChars[i];

				switch (state)
				{
					case LexState.NoState:
						switch (inChar)
						{
							case AimResponseParsingConstants.ResponseDelimiterChar:
								state = LexState.NoState;
								break;
							case AimResponseParsingConstants.ResponseEncapsulatorChar:
								state = LexState.InToken;
								break;
							default:
								state = LexState.ERROR;
								break;
						}
						break;
					case LexState.InToken:
						switch (inChar)
						{
							case AimResponseParsingConstants.EscapeValChar:
								state = LexState.Escaped;
								break;
							case AimResponseParsingConstants.ResponseEncapsulatorChar:
								state = LexState.EndToken;
								break;
							default:
								builder.Append(inChar);
								break;
						}
						break;
					case LexState.Escaped:
						switch (inChar)
						{
							case AimResponseParsingConstants.EscapeValChar:
							case AimResponseParsingConstants.ResponseEncapsulatorChar:
								builder.Append(inChar);
								state = LexState.InToken;
								break;
							default:
								state = LexState.ERROR;
								break;
						}
						break;
				}

				// Stopping here keeps i on the closing '|', so the +1 below moves startIndex just
				// past it. If no closing '|' appears, i equals the remaining length and startIndex
				// lands past the end, so the next call returns null.
				if (LexState.EndToken == state)
				{
					break;
				}
			}

			startIndex += i + 1;
			return builder.ToString();
		}

		/// <summary>
		/// Maps 1 to Success, 2 to Declined, 3 to Error and 4 to Pending, and only Declined and
		/// Error of these set ErrorsOccurred. An empty code or any other number gives Unknown with
		/// ErrorsOccurred set, while text that is not a number leaves both values as they were.
		/// </summary>
		void ProcessResponseCode(string responseCodeText)
		{
			if (!string.IsNullOrEmpty(responseCodeText))
			{
				int code; 
				if (int.TryParse(responseCodeText, out code))
				{
					switch (code)
					{
						case AimResponseCodes.Approved:
							this.errorsOccurred = false;
							result = ResultValue.Success;
							break;
						case AimResponseCodes.Declined:
							this.errorsOccurred = true;
							result = ResultValue.Declined;
							break;
						case AimResponseCodes.Error:
							this.errorsOccurred = true;
							result = ResultValue.Error;
							break;
						case AimResponseCodes.Pending:
							this.errorsOccurred = false;
							result = ResultValue.Pending;
							break;
						default:
							this.errorsOccurred = true;
							result = ResultValue.Unknown;
							break;
					}
				}
			}
			else
			{
				this.errorsOccurred = true;
				result = ResultValue.Unknown;
			}
		}

		/// <summary>
		/// The expected hash is MD5 over the UTF-8 bytes of the hash key, login id, transaction id
		/// and amount, joined with no separator. It is written as 32 uppercase hex digits and
		/// compared ignoring case. Field 37 (MD5Hash) must exist, so the reply needs at least 38
		/// fields, and an empty value gives NoneReturned.
		/// </summary>
		HashResult ValidateMD5Hash(HashType hashType, string hashKey)
		{
			HashResult returnValue = HashResult.NoneReturned;

			string sentHash = (string)values[valueNames[AimResponseIndex.MD5Hash]];

			if (!string.IsNullOrEmpty(sentHash))
			{
				string amountString = (string)values[valueNames[AimResponseIndex.Amount]];

				string stringToHash = string.Format("{0}{1}{2}{3}",
					hashKey, this.parent.LoginId, transactionID, amountString);

				// From here on, a hash that was sent but fails the comparison reports NoMatch
				// rather than NoneReturned.
				returnValue = HashResult.NoMatch;

				MD5CryptoServiceProvider md5Provider
					= new MD5CryptoServiceProvider();

				UTF8Encoding encoder = new UTF8Encoding();
				byte[] hash = md5Provider.ComputeHash(encoder.GetBytes(stringToHash));
				md5Provider.Clear();

				StringBuilder hashBuilder = new StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					hashBuilder.Append(hash[i].ToString("X2"));
				}
				string calculatedHash = hashBuilder.ToString();

				if (string.Compare(sentHash, calculatedHash, true) == 0)
				{
					returnValue = HashResult.Success;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Fills the shared list only on first use, and later instances reuse it. Callers wait for
		/// one another, so none reads a half-filled list.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		static void InitializeResponseValueNames()
		{
			if (null == valueNames)
			{
				valueNames = new List<string>();

				valueNames.Add("ResponseCode");
				valueNames.Add("ResponseSubcode");
				valueNames.Add("ResponseReasonCode");
				valueNames.Add("ResponseReasonText");
				valueNames.Add("ApprovalCode");
				valueNames.Add("AVSResultCode");
				valueNames.Add("TransactionID");
				valueNames.Add("InvoiceNumber");
				valueNames.Add("Description");
				valueNames.Add("Amount");
				valueNames.Add("Method");
				valueNames.Add("TransactionType");
				valueNames.Add("CustomerID");
				valueNames.Add("CardholderFirstName");
				valueNames.Add("CardholderLastName");
				valueNames.Add("Company");
				valueNames.Add("BillingAddress");
				valueNames.Add("City");
				valueNames.Add("State");
				valueNames.Add("Zip");
				valueNames.Add("Country");
				valueNames.Add("Phone");
				valueNames.Add("Fax");
				valueNames.Add("Email");
				valueNames.Add("ShipToFirstName");
				valueNames.Add("ShipToLastName");
				valueNames.Add("ShipToCompany");
				valueNames.Add("ShipToAddress");
				valueNames.Add("ShipToCity");
				valueNames.Add("ShipToState");
				valueNames.Add("ShipToZip");
				valueNames.Add("ShipToCountry");
				valueNames.Add("TaxAmount");
				valueNames.Add("DutyAmount");
				valueNames.Add("FreightAmount");
				valueNames.Add("TaxExemptFlag");
				valueNames.Add("PONumber");
				valueNames.Add("MD5Hash");
				valueNames.Add("CardCode");
				valueNames.Add("CAVVResponseCode");
				valueNames.Add("Reserved1");
				valueNames.Add("Reserved2");
				valueNames.Add("Reserved3");
				valueNames.Add("Reserved4");
				valueNames.Add("Reserved5");
				valueNames.Add("Reserved6");
				valueNames.Add("Reserved7");
				valueNames.Add("Reserved8");
				valueNames.Add("Reserved9");
				valueNames.Add("Reserved10");
				valueNames.Add("Reserved11");
				valueNames.Add("Reserved12");
				valueNames.Add("Reserved13");
				valueNames.Add("Reserved14");
				valueNames.Add("Reserved15");
				valueNames.Add("Reserved16");
				valueNames.Add("Reserved17");
				valueNames.Add("Reserved18");
				valueNames.Add("Reserved19");
				valueNames.Add("Reserved20");
				valueNames.Add("Reserved21");
				valueNames.Add("Reserved22");
				valueNames.Add("Reserved23");
				valueNames.Add("Reserved24");
				valueNames.Add("Reserved25");
				valueNames.Add("Reserved26");
				valueNames.Add("Reserved27");
				valueNames.Add("Reserved28");
			}
		}

		#endregion
	}
}
