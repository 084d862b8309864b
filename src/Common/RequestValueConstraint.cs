/*
 * Checks one request value against a length, pattern, integer-range or presence rule.
 * PropertyHelper.SetValue looks up the id's constraint and calls Check before storing, so a
 * refused value never replaces the old one. RequestValueConstraints gathers constraints into one
 * dictionary from pairs. RequestValueIdConstraintPair builds each pair through the constructor
 * that matches the rule's arguments.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// One check on a request value. A single bound is the minimum of a Min check and the maximum
    /// of a Max check; a pattern must match the whole text. Null or empty text counts as unset and
    /// passes every string check, and only Required refuses it.
    /// </summary>
    class RequestValueConstraint
    {
        private RequestValueConstraintType type;
        private int min;
        private int max;
        private string pattern;

        /// <summary>
        /// With a MinMax type this makes an exact check: StringLengthMinMax with bound 4 passes
        /// only four-character text, or unset text.
        /// </summary>
        internal RequestValueConstraint(RequestValueConstraintType type, int bound)
            : this(type, bound, bound)
        {
        }

        internal RequestValueConstraint(RequestValueConstraintType type, int min, int max)
        {
            this.type = type;
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// min and max stay 0 here. With a length or int type, the bounds are therefore read as 0;
        /// for example, StringLengthMax passes only unset text.
        /// </summary>
        internal RequestValueConstraint(RequestValueConstraintType type, string pattern)
        {
            this.type = type;
            this.pattern = pattern;
        }

        /// <summary>
        /// Throws ArgumentException, naming the id and the value, when the value breaks the check.
        /// </summary>
        internal void Check(RequestValueId id, object value)
        {
            // A non-string value gives null text, so string checks treat it as unset and pass it.
            // The value 42 under StringLengthMax passes, and the int checks likewise pass any
            // non-int value.
            string text = value as string;
            bool unsetText = String.IsNullOrEmpty(text);
            bool valid = true;

            switch (type)
            {
                case RequestValueConstraintType.StringLengthMin:
                    valid = unsetText || text.Length >= min;
                    break;
                case RequestValueConstraintType.StringLengthMax:
                    valid = unsetText || text.Length <= max;
                    break;
                case RequestValueConstraintType.StringLengthMinMax:
                    valid = unsetText || (text.Length >= min && text.Length <= max);
                    break;
                case RequestValueConstraintType.StringPattern:
                    // Wrapping the pattern in \A(?:...)\z anchors both ends. The pattern \d{4}
                    // refuses "12345", which an unanchored IsMatch would accept.
                    valid = unsetText || Regex.IsMatch(text, @"\A(?:" + pattern + @")\z");
                    break;
                case RequestValueConstraintType.IntMin:
                    valid = !(value is int) || (int)value >= min;
                    break;
                case RequestValueConstraintType.IntMax:
                    valid = !(value is int) || (int)value <= max;
                    break;
                case RequestValueConstraintType.IntMinMax:
                    valid = !(value is int) || ((int)value >= min && (int)value <= max);
                    break;
                case RequestValueConstraintType.Required:
                    // Null fails, and a string fails only when it is empty. Any other non-null
                    // value, such as 0 or false, passes.
                    valid = null != value && !(null != text && unsetText);
                    break;
            }

            // A type with no case above leaves valid true, so the value passes.
            if (!valid)
            {
                // The exception's ParamName is the id's name, for example "SubscriptionId".
                throw new ArgumentException(String.Format("'{0}' is not a valid value for {1}.", value, id), id.ToString());
            }
        }
    }

    class RequestValueConstraints : Dictionary<RequestValueId, RequestValueConstraint>
    {
        internal RequestValueConstraints()
        {
        }

        /// <summary>
        /// Add throws ArgumentException on a repeated id, so each id carries at most one
        /// constraint.
        /// </summary>
        internal RequestValueConstraints(IEnumerable<KeyValuePair<RequestValueId, RequestValueConstraint>> pairs)
        {
            foreach (KeyValuePair<RequestValueId, RequestValueConstraint> pair in pairs)
            {
                this.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Builds the dictionary entry, kvp, that pairs a request value with its constraint.
    /// </summary>
    class RequestValueIdConstraintPair
    {
        internal KeyValuePair<RequestValueId, RequestValueConstraint> kvp;

        /// <summary>
        /// Each constructor mirrors one RequestValueConstraint constructor. The arguments given
        /// decide whether the check has one bound, two bounds or a pattern.
        /// </summary>
        internal RequestValueIdConstraintPair(RequestValueId id, RequestValueConstraintType type, int bound)
        {
            kvp = new KeyValuePair<RequestValueId, RequestValueConstraint>(id, new RequestValueConstraint(type, bound));
        }

        internal RequestValueIdConstraintPair(RequestValueId id, RequestValueConstraintType type, int min, int max)
        {
            kvp = new KeyValuePair<RequestValueId, RequestValueConstraint>(id, new RequestValueConstraint(type, min, max));
        }

        internal RequestValueIdConstraintPair(RequestValueId id, RequestValueConstraintType type, string pattern)
        {
            kvp = new KeyValuePair<RequestValueId, RequestValueConstraint>(id, new RequestValueConstraint(type, pattern));
        }
    }
}
