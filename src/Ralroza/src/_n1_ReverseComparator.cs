/*
 * Inverts the natural ordering by ranking b against a, so compare(1, 2) returns whatever _oRank
 * gives for (2, 1). Instances hold no state, so _lEqual always returns true.
 */
using System;

namespace Ralroza {
  public sealed class _n1_ReverseComparator<X>: _n1_Comparator<X>  where X : IComparable{
    public override _eRank compare(X a, X b) { return _eSystem._oRank<X>(b, a); }
    #region building
    public _n1_ReverseComparator() {}
    #endregion building

    #region equality
    public bool _lEqual(_n1_ReverseComparator<X> _vArg_6_12) {
    return ((((System.Object)this == (System.Object)_vArg_6_12)) || (true));
    }
    
    public override bool Equals(System.Object _lArg) {
    return ((((System.Object)_lArg == (System.Object)this) || (((_lArg != null) && ((_lArg.GetType() == typeof(_n1_ReverseComparator<X>))) && _lEqual((_n1_ReverseComparator<X>)(_lArg))))));
    }
    #endregion equality
  }
}
