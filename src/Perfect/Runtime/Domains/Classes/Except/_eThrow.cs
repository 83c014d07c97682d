/*
 * Exception that carries any runtime value, kept in _value, when thrown.
 */
using System;
using Ralroza;

namespace Ralroza
{
     public sealed class _eThrow : Exception
     {
            public _eThrow(_eAny arg) {_value = arg;}
            public _eAny _value;
     }
}
