using System;

namespace Ralroza {
  /** Sets of X, similar to _eSeq<X> except that the order of
      the elements is irrelevant and duplicates are merged into a single
      instance.

      For example, { "a", "b" } and { "b", "a" } are both sets of
      strings, and are exactly equal because they both have a's followed
      by b's and the order is irrelevant.  Similarly, { "a" } and
      { "a", "a" } are equal because only distinct elements are recorded.

      This class is immutable so none of the member functions really
      modify the object that they are called on; instead, they construct
      a new set object and return it.
  */
  [ Serializable ]
  public sealed class _eSet<X>: _eSetOrBag<X>  where X : IComparable {

    #region internal node merging operations

    // Add the members of other into ourself.  Since we may share our
    // node tree with other computations, we need to make sure we copy
    // only the unique elements in other into us.  Hence, we can't take
    // advantage of tree structure and have to work one node at a time.
    private void mergeIn(_eBaseNode<X> other) {
      // Each sappend does its own lookup, so the cost grows with the length of other.
      int len = other._oHash();
      for (int i = 0; i != len; ++i) {
        sappend(other._oIndex(i));
      }
    }
    #endregion internal node merging operations
    /**
     Convert the object to a string.  E.g., the string set{1, 2}.
     Often useful for displaying the value of an object in a
     manner that's easier to recognise than the raw numbers
     that might represent it internally.
     @return a string representation of the contents of the object.
    */
    public override _eSeq<char> toString() {
      return _eSystem._lString("set{")._oPlusPlus(membersToString().append('}'));
    }

    #region Ralroza interface
    #region constructive methods
    /** Store the element x in the set.  Since sets contain no duplicates, storing a
	duplicate element (an element equal to one that's already in the set) doesn't
	add a new element to the set.  This method modifies the elements of the
	set so it's strictly speaking a sneaky mutator.
	@param x the element to store.
    */
    public void sappend(X x) {
      // An empty range (_v0 equal to _v1) means x is absent. _v0 is then the position where it is
      // inserted.
      _eMultiple_2<int, int> ii = matchFirst(x);
      if (ii._v1 == ii._v0) {
        doInsert(ii._v0, x);
      }
    }
		
    /// <summary>
    /// Same as sappend: this set itself is changed.
    /// </summary>
    public void _iz_append(X x) {
      sappend(x);
    }

    /** Produce a new set that's the same as the old one (the one the
	member function is called on) plus the new element given as
	a parameter.
	@param x the new element to add.
    */
    public _eSet<X> append(X x) {
      // Clones first and adds to the clone, so this set is left as it was.
      _eSet<X> result = (_eSet<X>) Clone();
      result.sappend(x);
      return result;
    }

    #endregion constructive methods

    #region destructive methods

    /** Remove the object x from the contents of the set.
	@param x the object to remove.
    */
    public void _iz_remove(X x) {
      // The member tree is cloned before deleting because it may be shared with other sets.
      // Deleting in place would change them too.
      _eMultiple_2<int, int> ii = matchFirst(x);
      if (ii._v1 != ii._v0) {
        _eBaseNode<X> newMembers = (_eBaseNode<X>) members.Clone();
        members = newMembers;
        newMembers.delete(ii._v0, 1);
      }
    }

    public _eSet<X> remove(X x) {
      _eMultiple_2<int, int> ii = matchFirst(x);
      // An absent element returns this same instance, not a copy.
      if (ii._v1 == ii._v0) {
        return this;
      }
      _eSet<X> result = (_eSet<X>) Clone();
      _eBaseNode<X> newMembers = (_eBaseNode<X>) result.members.Clone();
      result.members = newMembers;
      newMembers.delete(ii._v0, 1);
      return result;
    }

    #endregion destructive methods

    #region comparison and collection

    #region ordering
    

    public _eRank _lRank(_eSet<X> rhs) {
      if (this == rhs)
        return _eRank.same;
      else {
	return _nz_Rank(rhs.members);
      }
    }

    public override _eRank _oRank(object _lArg) {
      if (_lArg is _eSet<X>)
        return _lRank((_eSet<X>) _lArg);
      else
        return base._oRank(_lArg);
    }
    
    public override int CompareTo(object _lArg) {
      return _eSystem.RankToInt(_oRank(_lArg));
    }
    #endregion ordering
    #region Collection methods

    /**
     * Adding the two sets together is done by taking the union of
     * the elements in both sets.
     */
    public void _osPlusPlus(_eSet<X> other) {
      // The smaller set is merged into the larger to keep the element-by-element loop short. When
      // this set is empty, it takes other's tree by reference.
      if (other._oHash() == 0)
        return;
      else if (_oHash() == 0)
        members = other.members;
      else if (other._oHash() < _oHash()) {
        mergeIn(other.members);
      }
      else {
        _eBaseNode<X> tempnode = members;
        members = other.members;
        mergeIn(tempnode);
      }
    }

    public _eSet<X> _oPlusPlus(_eSet<X> other) {
      // When either operand is empty the other is returned as is, so the result may be the same
      // object as an argument.
      if (other._oHash() == 0)
        return this;
      else if (_oHash() == 0)
        return other;
      else if (other._oHash() < _oHash()) {
        _eSet<X> result = (_eSet<X>) Clone();
        result.mergeIn(other.members);
        return result;
      }
      else {
        _eSet<X> result = (_eSet<X>) other.Clone();
        result.mergeIn(members);
        return result;
      }
    }
    
    /** 
	Intersect a set with another set.
    */
    public _eSet<X> _oStarStar(_eSet<X> other) {
      // Walks this set and keeps members also in other, e.g. {1,2,3} ** {2,3,4} gives {2,3}.
      int tHash = _oHash();
      if ((tHash == 0) || (other._oHash() == 0))
        return new _eSet<X>();
      else {
        _eSet<X> result = new _eSet<X>();
        for (int i = 0; i != tHash; ++i) {
          X val = members._oIndex(i);
          if (other._ovIn(val)) {
            result = (_eSet<X>) result.Clone();
            result.sappend(val);
          }
        }
        return result;
      }
    }

    /**
	Return true if the two sets have no elements in common.
    */
    public Boolean _oHashHash(_eSet<X> other) {
      // An empty set is disjoint from every set, including another empty one.
      int tHash = _oHash();
      if ((tHash == 0) || (other._oHash() == 0))
        return true;
      else {
        for (int i = 0; i != tHash; ++i)
          if (other._ovIn(members._oIndex(i)))
            return false;
        return true;
      }
    }
    #endregion Collection methods

    #region Set methods

    public _eSet<X> _oMinusMinus(_eSet<X> other) {
      // Returns this instance itself when either set is empty. For example {1,2,3} -- {2} gives
      // {1,3}.
      int tHash = _oHash();
      if ((tHash == 0) || (other._oHash() == 0))
        return this;
      else {
        _eSet<X> result = new _eSet<X>();
        for (int i = 0; i != tHash; ++i) {
          X val = members._oIndex(i);
          if (! other._ovIn(val)) {
            result = (_eSet<X>) result.Clone();
            result.sappend(val);
          }
        }
        return result;
      }
    }

    /// <summary>
    /// Subset test that stops at the first member missing from other. The empty set is a subset of
    /// any set.
    /// </summary>
    public Boolean _oLessLessEq(_eSet<X> other) {
      Boolean result = true;
      int len = _oHash();
      int i = 0;
      while((len > i) && result) {
        result = other._ovIn(members._oIndex(i));
        if (result) {
          i = _eSystem._oSucc(i);
        }
      }
      return result;
    }

    public Boolean _oLessLess(_eSet<X> other) {
      // A proper subset also needs strictly fewer members: {1} << {1,2} is true, {1,2} << {1,2} is
      // false.
      return _oLessLessEq(other) && (_oHash() < other._oHash());
    }
    #endregion Set methods

    #region other bag/set methods
    
    /** Repeat the bag up to multiplicity n.  O(n), of course.
	@param n the number of times the bag is to be repeated in the result.
    */
    public _eBag<X> rep(int n) {
      // Adds the members n times into a bag, e.g. {a,b}.rep(2) holds a, a, b, b. n of 0 gives an
      // empty bag.
      _eBag<X> result = new _eBag<X>();
      for (int i = n; i != 0; --i) {
        result = (_eBag<X>) result.Clone();
        result._osPlusPlus(new _eBag<X>(members));
      }
      return result;
    }
    #endregion other bag/set methods
    #endregion comparison and collection
    #endregion Ralroza interface

     #region building
    public _eSet() {}

    public _eSet(X x): base(x) {}
    public _eSet(_eBaseNode<X> x): base(x) {}
    #endregion building
    #region building
    /// <summary>
    /// Each overload returns a copy with the arguments added. Repeated arguments collapse, so
    /// _lAppend(a, a) adds a once.
    /// </summary>
    public _eSet<X> _lAppend(X x1) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); return _vResult;}
    public _eSet<X> _lAppend(X x1, X x2) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); _vResult.sappend(x2); return _vResult;}
    public _eSet<X> _lAppend(X x1, X x2, X x3) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); _vResult.sappend(x2); _vResult.sappend(x3); return _vResult;}
    public _eSet<X> _lAppend(X x1, X x2, X x3, X x4) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); _vResult.sappend(x2); _vResult.sappend(x3); _vResult.sappend(x4); return _vResult;}
    public _eSet<X> _lAppend(X x1, X x2, X x3, X x4, X x5, X x6, X x7, X x8) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); _vResult.sappend(x2); _vResult.sappend(x3); _vResult.sappend(x4); _vResult.sappend(x5); _vResult.sappend(x6); _vResult.sappend(x7); _vResult.sappend(x8); return _vResult;}
    public _eSet<X> _lAppend(X x1, X x2, X x3, X x4, X x5, X x6, X x7, X x8, X x9, X x10, X x11, X x12, X x13, X x14, X x15, X x16) {_eSet<X> _vResult = (_eSet<X>)Clone(); _vResult.sappend(x1); _vResult.sappend(x2); _vResult.sappend(x3); _vResult.sappend(x4); _vResult.sappend(x5); _vResult.sappend(x6); _vResult.sappend(x7); _vResult.sappend(x8); _vResult.sappend(x9); _vResult.sappend(x10); _vResult.sappend(x11); _vResult.sappend(x12); _vResult.sappend(x13); _vResult.sappend(x14); _vResult.sappend(x15); _vResult.sappend(x16); return _vResult;}
    #endregion building

    #region equality
    /// <summary>
    /// Runs the cheapest tests first: same object, base equality, shared tree, size. Then, with
    /// equal sizes and no duplicates, finding every member of this in arg proves equality.
    /// </summary>
    public bool _lEqual(_eSet<X> arg) {
      if (this == arg)
        return true;
      if (!base._lEqual(arg))
        return false;
      if (_jVectors._lSameObject(members, arg.members))
        return true;
      if (arg._oHash() != _oHash())
        return false;
      Boolean result = true;
      int len = members._oHash();
      int i = 0;
      while ((len > i) && result) {
        result = arg._ovIn(members._oIndex(i));
        if (result) {
          i = _eSystem._oSucc(i);
        }
      }
      return result;
    }
    
    public bool _oLess(_eSet<X> _vArg_19_5) {
      return _oRank(_vArg_19_5) == _eRank.below;
    }
    
    public bool _oLessOrEqual(_eSet<X> _vArg_19_5) {
      // Anything not ranked above counts, including same.
      return ! (_oRank(_vArg_19_5) == _eRank.above);
    }
    
    public override bool Equals(Object _lArg) {
      // Requires an exact runtime type match, so sets with different type arguments are never
      // equal.
      return ((((System.Object) _lArg == (System.Object) this) || (((_lArg != null) && ((_lArg.GetType() == typeof(_eSet<X>))) && _lEqual((_eSet<X>) (_lArg))))));
    }
    #endregion equality
 }
}
