/*
 * Holds three values. Equality compares all three with Equals, but _oRank looks only at the first,
 * so tuples that differ only in _v1 or _v2 rank the same.
 */
using System;
using Ralroza;

namespace Ralroza
{
  public sealed class _eMultiple_3<A,B,C> : _eAny
  where A : IComparable where B : IComparable where C : IComparable
  {
  public A _v0;
  public B _v1;
  public C _v2;
  public bool _lEqual(_eMultiple_3<A,B,C> arg) 
  { return _v0.Equals(arg._v0) && _v1.Equals(arg._v1) && _v2.Equals(arg._v2); }
  public override bool Equals(Object arg) 
  { return arg == this || (arg is _eMultiple_3<A,B,C>  && this._lEqual((_eMultiple_3<A,B,C>)arg));}
  public _eRank _oRank(_eMultiple_3<A,B,C> arg)
  { return _eSystem._oRank(this._v0,arg._v0); }
  public _eMultiple_3() {}
  public _eMultiple_3(A p0, B p1, C p2) {_v0 = p0; _v1 = p1; _v2 = p2; }
  }
}
