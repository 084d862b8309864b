/*
 * Defines an exception type whose three constructors pass their message and inner exception
 * straight to Exception.
 */
using System;

namespace BraneLia.BillIt.Common
{
    /// <summary>
    /// With no access modifier, this class is internal to its assembly.
    /// </summary>
    class BillItInternalException : Exception
    {
        public BillItInternalException() { }
        public BillItInternalException(String message) : base(message) { }
        public BillItInternalException(String message, Exception inner) : base(message, inner) { }
    }
}
