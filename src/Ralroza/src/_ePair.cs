using System;

namespace Ralroza {
  [ Serializable ]
  public sealed class _ePair<X, Y>: _eStorable  where X : IComparable  where Y : IComparable{
    #region state
    public X x;
    public Y y;
    #endregion state

    #region Ralroza interface
    #region reflective methods
    
    #region ordering
    /// <summary>
    /// Orders lexicographically: x decides and y only breaks ties, e.g. (1,9) ranks below (2,0).
    /// </summary>
    public _eRank _lRank(_ePair<X, Y> a) {
      if (this == a) {
        return _eRank.same;
      }
      else {
        _eRank result = _eSystem._oRank<X>(x, a.x);
        if (result == _eRank.same) {
          return _eSystem._oRank<Y>(y, a.y);
        }
        else {
          return result;
        }
      }
    }

    public override _eRank _oRank(object _lArg) {
      // Arguments that are not pairs of the same type arguments fall back to the base ranking.
      if (_lArg is _ePair<X, Y>)
        return _lRank((_ePair<X, Y>) _lArg);
      else
        return base._oRank(_lArg);
    }
    
    public override int CompareTo(object _lArg) {
      return _eSystem.RankToInt(_oRank(_lArg));
    }
    #endregion ordering

    #region Other
    /**
     Convert the object to a string.  E.g., the string (1,2).
     Often useful for displaying the value of an object in a
     manner that's easier to recognise than the raw numbers
     that might represent it internally.
     @return a string representation of the contents of the object.
    */
    public override _eSeq<char> toString() {
      // Produces "(x,y)" with no space after the comma.
      return _eSystem._ltoString(x).prepend('(').append(',')._oPlusPlus(_eSystem._ltoString(y).append(')'));
    }
    #endregion Other
    #endregion reflective methods
    #endregion Ralroza interface

    #region building
    public _ePair(X _vx, Y _vy) { x = _vx; y = _vy;}
    #endregion building

    #region equality
    public bool _lEqual(_ePair<X, Y> _vArg_17_9) {
      if ((object)this == (object)_vArg_17_9)
      {
        return true;
      }
      else
      {
        return ((_eSystem.GenericEquals<X>(_vArg_17_9.x, x)) && _eSystem.GenericEquals<Y>(_vArg_17_9.y, y));
      }
    }
    
    public bool _oLess(_ePair<X, Y> _vArg_17_9) {
      // Uses the same lexicographic order as _lRank.
      return (_oRank(_vArg_17_9) == _eRank.below);
    }

    public override bool Equals(object _lArg) {
      // Requires an exact runtime type match, so a pair with different type arguments is never
      // equal.
      return ((((System.Object) _lArg == (System.Object) this) || (((_lArg != null) && ((_lArg.GetType() == typeof(_ePair<X, Y>))) && _lEqual((_ePair<X, Y>) (_lArg))))));
    }
    #endregion equality
  }
}
