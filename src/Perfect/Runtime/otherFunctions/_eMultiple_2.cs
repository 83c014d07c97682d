/*
 * Holds two values; binSearchDom uses it for a (low, high) range. Equality compares both with
 * Equals, while _oRank looks only at _v0.
 */
using System;
using Ralroza;

namespace Ralroza
{
  public sealed class _eMultiple_2<A,B> : _eAny 
       where A : IComparable where B : IComparable 
  {
  public A _v0;
  public B _v1;
  public bool Equals(_eMultiple_2<A,B> arg) 
  { return _v0.Equals(arg._v0) && _v1.Equals(arg._v1); }
  public override bool Equals(Object arg) 
  { return arg == this || (arg is _eMultiple_2<A,B>  && Equals((_eMultiple_2<A,B>)arg));}
  public _eRank _oRank(_eMultiple_2<A,B> arg)
  { return _eSystem._oRank(this._v0,arg._v0); }
  public _eMultiple_2() {}
  public _eMultiple_2(A p0, B p1) {_v0 = p0; _v1 = p1; }
  }
}
