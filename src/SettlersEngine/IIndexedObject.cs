/*
 * Contract for objects that carry a settable integer index.
 */
using System;

namespace SettlersEngine
{
    public interface IIndexedObject
    {
        int Index { get; set; }
    }
}
