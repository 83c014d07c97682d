using System;

namespace Ralroza {
  public static class RtsGlobals {

    /// <summary>
    /// Concatenates the inner sequences in order, e.g. [[1,2],[3]] gives [1,2,3]. An empty outer
    /// sequence gives an empty result.
    /// </summary>
    public static _eSeq<X> flatten<X>(_eSeq<_eSeq<X>> aseqseq)   where X : IComparable{
      if (aseqseq._oHash() == 0)
        return new _eSeq<X>();
      else {
        _eSeq<X> res = new _eSeq<X>();
        for (int i = 0; i != aseqseq._oHash(); i = _eSystem._oSucc(i)) {
          res = res._oPlusPlus(aseqseq._oIndex(i));
        }
        return res;
      }
    }

    /// <summary>
    /// Unions the inner sets, so an element present in several of them appears once.
    /// </summary>
    public static _eSet<X> flatten<X>(_eSet<_eSet<X>> asetset)   where X : IComparable{
      if (asetset._oHash() == 0)
        return new _eSet<X>();
      else {
        _eSet<X> res = new _eSet<X>();
        for (int i = 0; i != asetset._oHash(); i = _eSystem._oSucc(i)) {
          res = res._oPlusPlus(asetset._oIndex(i));
        }
        return res;
      }
    }


    /// <summary>
    /// Joins every inner bag into one using the bag's own ++.
    /// </summary>
    public static _eBag<X> flatten<X>(_eBag<_eBag<X>> abagbag)   where X : IComparable{
      if (abagbag._oHash() == 0)
        return new _eBag<X>();
      else {
        _eBag<X> res = new _eBag<X>();
        for (int i = 0; i != abagbag._oHash(); i = _eSystem._oSucc(i)) {
          res = res._oPlusPlus(abagbag._oIndex(i));
        }
        return res;
      }
    }

    /// <summary>
    /// Places t between each adjacent pair only, never before the first or after the last. For
    /// example s=[[1],[2],[3]] and t=[0] give [1,0,2,0,3]. A single-element s gives just its head.
    /// </summary>
    public static _eSeq<X> interleave<X>(_eSeq<_eSeq<X>> s, _eSeq<X> t)   where X : IComparable{
      int len = s._oHash();
      if (len == 0)
        return new _eSeq<X>();
      else {
        _eSeq<X> answer = s.head();
        for (int i = 1; i != len; ++i) {
          answer = answer._oPlusPlus(t)._oPlusPlus(s._oIndex(i));
        }
        return answer;
      }
    }

    /** Return the smallest of two arguments 
        @param a the first argument
        @param b the second argument
        @return the smaller of 'a' and 'b' */
    public static X _rmin<X>(X a,X b)   where X : IComparable{
      // On a tie the rank is not above, so the first argument a is returned.
      if (_eSystem._oRank<X>(a,b) == _eRank.above)
        return b;
      else
        return a;
    }
 
    /** Return the smallest of two arguments and the members of a sequence
        @param a the first argument
        @param b the second argument
        @param c a sequence of further arguments
        @return the smallest of 'a', 'b' and the members of 'c' */
    public static X _rmin<X>(X a, X b, _eSeq<X> c) where X : IComparable {
      return _rmin<X>(_rmin<X>(a, b), c.min());
    }

    /** Return the greatest of two arguments 
        @param a the first argument
        @param b the second argument
        @return the greater of 'a' and 'b' */
    public static X _rmax<X>(X a,X b)  where X : IComparable {
      // On a tie the rank is not below, so the first argument a is returned.
      if (_eSystem._oRank<X>(a,b) == _eRank.below)
        return b;
      else
        return a;
    }

    /** Return the greatest of two arguments and the members of a sequence
        @param a the first argument
        @param b the second argument
        @param c a sequence of further arguments
        @return the greatest of 'a', 'b' and the members of 'c' */
    public static X _rmax<X>(X a, X b, _eSeq<X> c) where X : IComparable 
    {
      return _rmax<X>(_rmax<X>(a, b), c.max());
    }

    /// <summary>
    /// Reads decimal digits from left to right, e.g. "407" gives (4*10+0)*10+7 = 407. The head is
    /// read before the loop, so s should hold at least one digit. int arithmetic limits the result
    /// to about nine or ten digits.
    /// </summary>
    public static int toNat(_eSeq<char> s) {
      int res = _eSystem._ldigit(s.head());
      for (int i = 1; i != s._oHash(); ++i)
        res = 10 * res + _eSystem._ldigit(s._oIndex(i));
      return res;
    }

    public static _eSeq<int> _econvertIPstring(_eSeq<char> dottedDecimalString) {
      _eSeq<int> result = new _eSeq<int>();
      _eSeq<_eSeq<char>> parts = dottedDecimalString.split('.');
      for (int i = 0, len = parts._oHash(); i != len; i = _eSystem._oSucc(i)) {
        result = result.append(_eSystem._lstringToNat(parts._oIndex(i)));
      }
      return result;
    }

  }
}
