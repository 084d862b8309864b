using System;
using System.Collections.Generic;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// Holds the values of one part of a payment or subscription, keyed by request value id. A new
    /// value is checked against the constraint its id has, and is refused while Locked.
    /// </summary>
    class PropertyHelper
    {
        private Dictionary<RequestValueId, RequestValueConstraint> constraints;
        private Dictionary<RequestValueId, object> values = new Dictionary<RequestValueId, object>();
        private bool locked = false;

        internal PropertyHelper(Dictionary<RequestValueId, RequestValueConstraint> constraints)
        {
            this.constraints = constraints;
        }

        /// <summary>
        /// Owners read and write this directly, which passes neither the lock nor the constraints.
        /// </summary>
        internal Dictionary<RequestValueId, object> Values
        {
            get { return values; }
        }

        internal bool Locked
        {
            get { return locked; }
            set { locked = value; }
        }

        /// <summary>
        /// A value that was never set, or was set to null, reads as defaultValue.
        /// </summary>
        internal object GetValue(RequestValueId id, object defaultValue)
        {
            object value;

            if (values.TryGetValue(id, out value) && null != value)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// A value its constraint refuses throws ArgumentException and leaves the old value.
        /// </summary>
        internal void SetValue(RequestValueId id, object value)
        {
            if (locked)
            {
                throw new InvalidOperationException("Cannot change values after request has been submitted.");
            }

            RequestValueConstraint constraint;
            if (null != constraints && constraints.TryGetValue(id, out constraint))
            {
                constraint.Check(id, value);
            }

            values[id] = value;
        }

        internal void Clear()
        {
            values.Clear();
        }

        internal void CopyTo(PropertyHelper target)
        {
            foreach (KeyValuePair<RequestValueId, object> pair in values)
            {
                target.values[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// A null value counts as unset and is not handed to the request.
        /// </summary>
        internal void SetRequestValues(IBillingRequest request)
        {
            foreach (KeyValuePair<RequestValueId, object> pair in values)
            {
                if (null != pair.Value)
                {
                    request.SetProperty(pair.Key, pair.Value);
                }
            }
        }
    }
}
