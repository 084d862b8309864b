/*
 * Holds the values of one request and the descriptors that define them. RequestValueDescriptors
 * maps each id to an element name and a data type. RequestValues keeps one RequestValue per id and
 * accepts only ids found in its descriptor set. Each RequestValue stores just the string and reads
 * its id, element name and type through its descriptor.
 */
using System.Collections.Generic;
using System.Resources;

namespace BraneLia.BillIt.Common
{
    class RequestValues : Dictionary<RequestValueId, RequestValue>
    {
        /// <summary>
        /// Held by reference, so ids added to the descriptor set later become acceptable to Add.
        /// </summary>
        private RequestValueDescriptors descriptors;

        internal RequestValues(RequestValueDescriptors descriptors)
        {
            this.descriptors = descriptors;
        }

        /// <summary>
        /// Registers the id with an empty string, which HasValue reports as no value.
        /// </summary>
        internal void Add(RequestValueId id)
        {
            this.Add(id, string.Empty);
        }

        /// <summary>
        /// An id missing from the descriptors is silently ignored. A known id added twice throws
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        internal void Add(RequestValueId id, string value)
        {
            if (descriptors.ContainsKey(id) == true)
            {
                RequestValue requestValue = new RequestValue(descriptors[id], value);
                base.Add(id, requestValue);
            }
        }

        /// <summary>
        /// False both for an id never added and for one whose value is null or empty.
        /// </summary>
        internal bool HasValue(RequestValueId id)
        {
            bool hasValueInDictionary = false;

            if (this.ContainsKey(id) == true)
            {
                RequestValue dictionaryValue = this[id];

                if (string.IsNullOrEmpty(dictionaryValue.Value) == false)
                {
                    hasValueInDictionary = true;
                }
            }

            return hasValueInDictionary;
        }
    }

    class RequestValue
    {
        private RequestValueDescriptor descriptor;
        private string value;

        /// <summary>
        /// Chaining to this() first sets the value to empty, so a value made here reads as empty
        /// until Value is set.
        /// </summary>
        internal RequestValue(RequestValueDescriptor descriptor) : this()
        {
            this.descriptor = descriptor;
        }

        internal RequestValue(RequestValueDescriptor descriptor, string value) : this()
        {
            this.descriptor = descriptor;
            this.value = value;
        }

        /// <summary>
        /// Leaves the descriptor null, so Id, ElementName and DataType throw NullReferenceException
        /// on an instance made this way.
        /// </summary>
        internal RequestValue()
        {
            this.descriptor = null;
            this.value = string.Empty;
        }

        internal string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        internal RequestValueId Id
        {
            get
            {
                return this.descriptor.Id;
            }
        }

        internal string ElementName
        {
            get
            {
                return this.descriptor.ElementName;
            }
        }

        internal RequestValueDataType DataType
        {
            get
            {
                return this.descriptor.DataType;
            }
        }
    }

    /// <summary>
    /// Both Add overloads go through Dictionary.Add, so a repeated id throws ArgumentException.
    /// </summary>
    class RequestValueDescriptors : Dictionary<RequestValueId, RequestValueDescriptor>
    {
        internal void Add(RequestValueId id, string elementName, RequestValueDataType dataType)
        {
            RequestValueDescriptor descriptor = new RequestValueDescriptor(id, elementName, dataType);
            base.Add(id, descriptor);
        }

        /// <summary>
        /// Omitting the data type gives Text, the same default as the two-argument descriptor
        /// constructor.
        /// </summary>
        internal void Add(RequestValueId id, string elementName)
        {
            this.Add(id, elementName, RequestValueDataType.Text);
        }
    }

    class RequestValueDescriptor
    {
        private RequestValueId id;
        private string elementName;
        private RequestValueDataType dataType;

        internal RequestValueDescriptor(RequestValueId id, string elementName, RequestValueDataType dataType)
        {
            this.id = id;
            this.elementName = elementName;
            this.dataType = dataType;
        }

        internal RequestValueDescriptor(RequestValueId id, string elementName) : this(id, elementName, RequestValueDataType.Text)
        {
        }

        internal virtual RequestValueId Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        internal virtual string ElementName
        {
            get
            {
                return this.elementName;
            }

            set
            {
                this.elementName = value;
            }
        }

        internal RequestValueDataType DataType
        {
            get
            {
                return this.dataType;
            }

            set
            {
                this.dataType = value;
            }
        }
    }
}
