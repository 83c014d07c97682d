/*
 * Abstract ordering over X that returns an _eRank; the simple subclass delegates to
 * _eSystem._oRank. Equality ignores state, since _lEqual always holds, and Equals only adds an
 * exact runtime type check.
 */
using System;

namespace Ralroza
{
/*
 * Defines how to compare objects
 */
public abstract class _n1_Comparator<X> : _eAny where X : IComparable
{
    public abstract _eRank compare(X a, X b);
    /// <summary>
    /// True for above and same, so a comparator result of below is the only way to make it false.
    /// </summary>
    public bool notLessThan(X a, X b) { return _eRank.below != compare(a,b);}
    public _n1_Comparator(){}
  public bool _lEqual(_n1_Comparator<X> _vArg_6_14) {return (object.ReferenceEquals(this, _vArg_6_14) || true);}
  public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(_n1_Comparator<X>) && _lEqual((_n1_Comparator<X>)_lArg));}
}
    // default
public sealed class _n1_SimpleComparator<X> : _n1_Comparator<X> where X : IComparable
{
    public override _eRank compare(X a, X b) { return _eSystem._oRank(a, b); }
    public _n1_SimpleComparator() : base() {}
  public bool _lEqual(_n1_SimpleComparator<X> _vArg_6_12) {return (object.ReferenceEquals(this, _vArg_6_12) || true);}
  public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(_n1_SimpleComparator<X>) && _lEqual((_n1_SimpleComparator<X>)_lArg));}
}
}
