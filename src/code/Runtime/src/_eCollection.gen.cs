using System;

namespace Ralroza
{
  /// <summary> Base class of collections, holding the members in a tree of nodes.
  /// </summary>
  [Serializable]
  public class _eCollection<T> : _eStorable where T : IComparable
  {
    /// <summary>
    /// Clones share this tree. Every mutator here replaces it with a clone of the root node before
    /// changing it.
    /// </summary>
    public _eBaseNode<T> members;

    protected void normalise()
    {
      // normalise may return a different root, so its result must be stored.
      members = members.normalise();
    }

    /// <summary> Returns the members as a comma separated string.
    /// </summary>
    protected _eSeq<char> membersToString()
    {
      _eSeq<_eSeq<char>> parts = new _eSeq<_eSeq<char>>();
      int count = members._oHash();
      int i = 0;
      while (count > i)
      {
        parts = parts.append(_eSystem._ltoString(members._oIndex(i)));
        i = _eSystem._oSucc(i);
      }
      // For example, members 1, 2 and 3 give "1,2,3".
      return RtsGlobals.interleave<char>(parts, _eSystem._lString(","));
    }

    /// <summary> Finds the range of positions at which x ranks the same as the members, according to the comparator.
    /// </summary>
    protected _eMultiple_2<int,int> binSearch(T x, _n1_Comparator<T> cp)
    {
      // This works on the half-open range [low, high) and requires members to be ordered by cp.
      // When nothing ranks the same, it returns low == high, which is the insertion point.
      int low = 0;
      int high = members._oHash();
      bool found = false;
      int mid = 0;
      while (!found && low != high)
      {
        mid = _eSystem._oDiv(low + high, 2);
        _eRank order = cp.compare(x, members._oIndex(mid));
        // above means x belongs after the member at mid.
        if (order == _eRank.above)
          low = _eSystem._oSucc(mid);
        else if (order == _eRank.below)
          high = mid;
        else
          found = true;
      }
      if (found)
      {
        // This narrows [low, mid] to the first member that x does not rank above.
        int upper = mid;
        while (low != upper)
        {
          int lowMid = _eSystem._oDiv(low + upper, 2);
          if (_eRank.above == cp.compare(x, members._oIndex(lowMid)))
            low = _eSystem._oSucc(lowMid);
          else
            upper = lowMid;
        }
        // This narrows (mid, high] to the first member that x ranks below.
        int lower = mid;
        while (high != lower)
        {
          int highMid = _eSystem._oDiv(high + lower, 2);
          if (cp.compare(x, members._oIndex(highMid)) == _eRank.below)
            high = highMid;
          else
            lower = _eSystem._oSucc(highMid);
        }
      }
      // For example, with members a, b, b, c in cp order and x ranking the same as b, the result
      // is (1, 3).
      return new _eMultiple_2<int,int>(low, high);
    }

    /// <summary> Destructively merges the other members into these members according to the comparator.
    /// </summary>
    protected void mergeMembers(_eBaseNode<T> other, _n1_Comparator<T> cp, bool insertOthersAfter)
    {
      // The smaller tree is always merged into the larger one. The roles are swapped and
      // insertOthersAfter is flipped, so the original members of this keep their place among
      // same-ranked items.
      if (_oHash() < other._oHash())
      {
        _eBaseNode<T> previous = members;
        members = other;
        mergeMembers(previous, cp, !insertOthersAfter);
        return;
      }
      if (other._oHash() == 0)
        return;
      // If other is large next to this (the size ratio is below _lintln of the size), one linear
      // pass is used. Otherwise each item is placed by binary search. For example, sizes 100 and
      // 50 give a ratio of 2.
      if (_eSystem._oDiv(_oHash(), other._oHash()) < _eSystem._lintln(_oHash()))
      {
        int otherCount = other._oHash();
        int taken = 0;
        int pos = 0;
        // The linear pass requires other to be ordered by cp. next is the first item not yet
        // merged.
        T next = other._oIndex(0);
        while (members._oHash() + (otherCount - taken) - pos != 0)
        {
          bool insertHere;
          // Past the end of members, every remaining item of other goes at the end.
          if (members._oHash() == pos)
            insertHere = true;
          else
          {
            _eRank order = cp.compare(next, members._oIndex(pos));
            // On a tie, an item of other goes before the equal member only when insertOthersAfter
            // is false.
            insertHere = order == _eRank.below || (order == _eRank.same && !insertOthersAfter);
          }
          if (insertHere)
          {
            doInsert(pos, next);
            taken++;
            if (otherCount == taken)
              return;
            next = other._oIndex(taken);
          }
          // pos also steps past a freshly inserted item, so the items of other keep their order.
          pos++;
        }
        return;
      }
      int count = other._oHash();
      int i = 0;
      while (count != i)
      {
        // When inserting before same-ranked members (_v0), items are taken in reverse. Each one
        // then lands ahead of the one inserted before it, which keeps the order of other.
        T item = other._oIndex(insertOthersAfter ? i : count - 1 - i);
        _eMultiple_2<int,int> range = binSearch(item, cp);
        doInsert(insertOthersAfter ? range._v1 : range._v0, item);
        i++;
      }
    }

    protected void insertOrdered(T x, _n1_Comparator<T> cp)
    {
      _eMultiple_2<int,int> range = binSearch(x, cp);
      // The new member goes after same-ranked members, so equal items keep the order in which they
      // were inserted.
      doInsert(range._v1, x);
    }

    protected void doInsert(int index, T x)
    {
      _eBaseNode<T> overflow;
      // The root is cloned before the change so collections sharing the tree are unaffected.
      _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
      members = newMembs;
      newMembs.insert(index, x, out overflow);
      // Overflow from a full node becomes the second child of a new branch root, so the tree grows
      // at the top.
      if (overflow != null)
        members = new _eBranchNode<T>(members, overflow);
    }

    public void appendToMembers(T x)
    {
      _eBaseNode<T> overflow;
      _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
      members = newMembs;
      newMembs.sAppend(x, out overflow);
      if (overflow != null)
        members = new _eBranchNode<T>(members, overflow);
    }

    public int _oHash()
    {
      return members._oHash();
    }

    public bool empty()
    {
      return 0 == members._oHash();
    }

    /// <summary>
    /// Both this and that return the first member.
    /// </summary>
    public T any()
    {
      return members._oIndex(0);
    }

    public T that()
    {
      return members._oIndex(0);
    }

    public bool isOrdered(_n1_Comparator<T> cp)
    {
      return members.isOrdered(cp);
    }

    public _eBaseNode<T> reversedMembers()
    {
      // retVal is cloned before the swaps, so members itself is never reordered.
      _eBaseNode<T> retVal = members;
      int i = 0;
      int j = members._oHash();
      // Swaps go from the outside in. For five members they are (0,4) and (1,3), and the middle
      // one stays.
      while (j - i > 1)
      {
        retVal = (_eBaseNode<T>)retVal.Clone();
        retVal.swapelem(i, _eSystem._oPred(j));
        j--;
        i++;
      }
      return retVal;
    }

    public _eCollection()
    {
      // A new collection starts as an empty leaf.
      members = new _eLeafNode<T>();
    }

    public _eCollection(T x)
    {
      members = new _eLeafNode<T>(x);
    }

    public _eCollection(_eBaseNode<T> _vmembers)
    {
      members = _vmembers;
    }

    public bool _lEqual(_eCollection<T> other)
    {
      return true;
    }

    public override bool Equals(Object _lArg)
    {
      // The runtime type must match exactly, so a subclass instance never compares equal here.
      return (_lArg == this || (_lArg != null && _lArg.GetType()==typeof(_eCollection<T>) && _lEqual((_eCollection<T>)_lArg)));
    }
  } // _eCollection

  /// <summary> Provides a sequence of values held in a tree of nodes.
  /// </summary>
  [Serializable]
  public sealed class _eSeq<T> : _eCollection<T> where T : IComparable
  {
    private T minmax(_eRank order)
    {
      // Requires at least one member. A member replaces the current result only when it ranks
      // strictly as order, so the first of tied members wins.
      T retVal =        _oIndex(0);
      int j = 1;
      while (_oHash()!=j)
      {
        if (_eSystem._oRank(_oIndex(j),retVal) == order)
                  retVal = _oIndex(j);
        j++;
      }
      
      return retVal;
    }

    /// <summary> Put the vector members in the string.
    ///</summary>
    public override _eSeq<char> toString()
    {
      // For example, members 1 and 2 give seq{1,2}.
      return _eSystem._lString("seq{")._oPlusPlus(membersToString().append('}'));
    }

    // SEQUENCE METHODS
    /// <summary> Inserts x destructively at the end of the sequence.
    /// </summary>
    public void _iz_append(T x)
    {
    	appendToMembers(x);
    }


    public _eSeq<T> append(T x)
    {
     // Clone shares the tree, but appendToMembers clones the root first, so this sequence is left
     // unchanged.
     _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x);
      return retVal;
    }

    /// <summary> Inserts x destructively at the begining of the sequence.
    /// </summary>
    public void _iz_prepend( T x)
    {
      doInsert(0, x);
    }


    public _eSeq<T> prepend( T x)
    {
      _eSeq<T> retVal = (_eSeq<T>)this.Clone();
      retVal.doInsert(0, x);
      return retVal;
    }

    /// <summary>
    /// Destructively inserts x in order according to the comparator (after elements ranked the same as x).
    /// </summary>
    public void _iz_orderedInsert( T x, _n1_Comparator<T> cp)
    {
          insertOrdered(x, cp);
    }

    /// <summary>
    /// returns an ordered (after) copy with x inserted
    /// </summary>
    /// <remarks>
    /// This method preserves the original order of the set and increases the set by one.
    /// </remarks>    
    public _eSeq<T> orderedInsert(T x, _n1_Comparator<T> cp)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.insertOrdered(x, cp);
      return retVal;
    }

    /// <summary> Destructively inserts x (after elements equal to x).
    /// </summary>
    public void _iz_insertndec( T x)
    {
      insertOrdered(x,new _n1_SimpleComparator<T>());
    }

    /// <summary>
    /// returns a non-strict-descending-ordered (after) copy of the sequence with x inserted
    /// </summary>
    public _eSeq<T> insertndec( T x)
    {
      return orderedInsert(x, new _n1_SimpleComparator<T>());
    }

    public void _iz_insertninc( T x)
    {
      insertOrdered(x,new _n1_ReverseComparator<T>());
    }

    public _eSeq<T> insertninc( T x)
    {
      return orderedInsert(x, new _n1_ReverseComparator<T>());
    }

    /// <summary> Destructively merges members of other and members of this according to the comparator, inserting any same-ranked members in the order they occur int this.
    /// </summary>
    public void _iz_orderedMerge( _eSeq<T> other, _n1_Comparator<T> cp)
    {
      // Passing true puts same-ranked members of other after those of this.
      mergeMembers(other.members, cp, true);
    }

    /// <summary> non-destructively merges members of other and members of this according to the comparator, inserting any same-ranked members  in the order they occur int this.
    /// </summary>
    public _eSeq<T> orderedMerge( _eSeq<T> other, _n1_Comparator<T> cp)
    {
      _eSeq<T> retVal = (_eSeq<T>)this.Clone();
      retVal.mergeMembers(other.members, cp, true);
      return retVal;
    }

    /// <summary> Destructively merges members of other and members of this according to the comparator, inserting any same-ranked members  in the order they occur int this.
    /// </summary>
    public void _iz_mergendec( _eSeq<T> other)
    {
      mergeMembers(other.members, new _n1_SimpleComparator<T>(), true);
    }

    /// <summary> non-destructively merges members of other and members of this according to the comparator, inserting any same-ranked members  in the order they occur int this.
    /// </summary>
    public _eSeq<T> mergendec( _eSeq<T> other)
    {
      return orderedMerge(other, new _n1_SimpleComparator<T>());
    }

    /// <summary> Destructively merges members of other and members of this according to the comparator, inserting any same-ranked members  in the order they occur int this.
    /// </summary>
    public void _iz_mergeninc( _eSeq<T> other)
    {
      mergeMembers(other.members, new _n1_ReverseComparator<T>(), true);
    }

    /// <summary> non-destructively merges members of other and members of this according to the comparator, inserting any same-ranked members  in the order they occur int this.
    /// </summary>
    public _eSeq<T> mergeninc( _eSeq<T> other)
    {
      return orderedMerge(other, new _n1_ReverseComparator<T>());
    }

    /// <summary> Returns the number of occurrences of x in the sequence.
    /// </summary>
    public int _ovHash(T x)
    {
      _eSeq<int> indexlist = new _eSeq<int>();
      int i = _oHash();
      int j = 0;
      while (i>j)
      {
        if (_eSystem.GenericEquals<T>(_oIndex(j),x))
             indexlist=indexlist.append(j);
        j = _eSystem._oSucc(j);
      }

      // The count is the length of the list of matching indexes.
      return indexlist._oHash();
    }

    /// <summary> Returns the element in the vector at postion index.
    /// </summary>
    public T _oIndex(int index)
    {
      return members._oIndex(index);
    }

    public T _osIndex(int index)
    {
    	// The root is cloned before the node call, so trees shared with other sequences are
    	// unaffected.
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	return newMembs._osIndex(index);
    }

    public void _oaIndex(int index, T _lExpr)
    {
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	newMembs._oaIndex(index, _lExpr);
    }
    
    /// <summary> Removes all elements in the sequence with index equal or greater than index. </summary>
    public void _iz_take(int index)
    {
      // Taking the full length removes nothing. Taking zero builds a fresh empty leaf instead of
      // trimming nodes.
      if (_oHash() == index)
      	return;
      if (index == 0)
      	members = new _eLeafNode<T>();
      else
      {
		  _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
		  members = newMembs;
		  newMembs.doTake(index);
		  normalise();
      } 
    } 
 
    /// <summary> returns the sequence without those elements with index equal or greater than index. </summary>
    public _eSeq<T> take(int index)
    {
      // This sequence itself is returned when nothing would be removed.
      if (_oHash() == index)
      	return this;
      else if (index == 0)
      	return new _eSeq<T>();
      else
      {
	      _eSeq<T> retVal = (_eSeq<T>)Clone();
	      // After the shallow Clone, retVal still shares this tree, so the root is cloned again
	      // before trimming.
	      _eBaseNode<T> newMembs = (_eBaseNode<T>)retVal.members.Clone();
	      retVal.members = newMembs;
	      newMembs.doTake(index);
	      retVal.normalise();
	      return retVal;
      }
    }

    /// <summary> Removes all elements with index less than index. 
    /// </summary>
    public void _iz_drop(int index)
    {
      // Dropping zero removes nothing; dropping the full length leaves an empty leaf.
      if (index == 0)
      	return;
      else if (_oHash() == index)
      	members = new _eLeafNode<T>();
      else
      {
		  _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
		  members = newMembs;
		  newMembs.doDrop(index);
		  normalise();
	  }
    }

    /// <summary> Returns the sequence without the elements with index less than index.
    /// </summary>
    public _eSeq<T> drop(int index)
    {
      if (index == 0)
      	return this;
      else if (_oHash() == index)
      	return new _eSeq<T>();
      else
	  {
	      _eSeq<T> retVal = (_eSeq<T>)Clone();
		  _eBaseNode<T> newMembs = (_eBaseNode<T>)retVal.members.Clone();
		  retVal.members = newMembs;
		  newMembs.doDrop(index);
		  retVal.normalise();
		  return retVal;
	  }
    }

    /// <summary> Accesses the first element of the sequence. Is an error for empty sequence.
    /// </summary>
    public T head()
    {
      return members._oIndex(0);
    }

    public T _sm_head()
    {
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	return newMembs._osIndex(0);
    }

    public void _sa_head(T _lExpr)
    {
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	newMembs._oaIndex(0,_lExpr);
    }

    /// <summary> Destructively removes the first element of the sequence.
    /// </summary>
    public void _iz_tail()
    {
      // A single member is removed by replacing the tree with an empty leaf.
      if (1 == _oHash())
      	members = new _eLeafNode<T>();
      else
      {
      _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
      members = newMembs;
      newMembs.doDrop(1);
      normalise();
     }
   }

    /// <summary> Non-destructively returns the sequence without the first element of the sequence.
    /// </summary>

    public _eSeq<T> tail()
    {
      return drop(1);
    }

    /// <summary> Destructively removes the last element of the sequence.
    /// </summary>

    public void _iz_front()
    {
      if (1 == _oHash())
      	members = new _eLeafNode<T>();
      else
      {
      _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
      members = newMembs;
      // Keeping count minus one members removes only the last.
      newMembs.doTake(_eSystem._oPred(_oHash()));
      normalise();
      }
    }
    /// <summary> Non-destructively returns the sequence without its last element.
    /// </summary>
    public _eSeq<T> front()
    {
      return take(_eSystem._oPred(_oHash()));
    }

    /// <summary> Accesses the last element of the sequence. Is an error for empty sequence.
    /// </summary>

    public T last()
    {
      return members._oIndex(_eSystem._oPred(_oHash()));
    }

    public T _sm_last()
    {
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	return newMembs._osIndex(_eSystem._oPred(_oHash()));
    }

    public void _sa_last(T _lExpr)
    {
    	_eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
    	members = newMembs;
    	newMembs._oaIndex(_eSystem._oPred(_oHash()),_lExpr);
    }

	/// <summary> Destructively orders the sequence according to the comparator
	/// using an in-place quicksort, holding the bounds of the unsorted slices
	/// in a sequence.
    /// </summary>
    public void sort(_n1_Comparator<T> cp)
    {
      if (members._oHash()<2)
      	return;

	// bounds holds increasing slice edges, starting as [0, count]. Every member of a slice ranks
	// no later than every member of the next slice. A slice of length one is therefore in its
	// final place, and its edge is dropped.
	_eSeq<int> bounds = new _eSeq<int>()._lAppend(0,members._oHash());
	
	while (1 != bounds._oHash() )
	{
	     // Only the first and last slices are checked for length one. Only the first slice is
	     // partitioned.
	     if (bounds.head()+1==bounds._oIndex(1))
	     	bounds=bounds.drop(1);
        else if (bounds._oIndex(bounds._oHash()-2)+1==bounds.last())
          bounds = bounds.front();
        else
        {
          // The pivot is the middle of the first slice; for example, [0, 10) gives 5.
          int pivotIndex = (bounds._oIndex(1) + bounds._oIndex(0))/2;
          T pivotval = members._oIndex(pivotIndex);
          int i = bounds._oIndex(0);
          int j = bounds._oIndex(1)-1;  // _oPred
          while (j >= i)
          {
            if (cp.compare(members._oIndex(i),pivotval)==_eRank.below)
			  ++i;
            else if (cp.compare(pivotval,members._oIndex(j))==_eRank.below)
              --j;
            else if (i==j)
            {
              // Either step ends the loop. pivotIndex decides which part takes this member.
              if (i<pivotIndex)
                ++i;
              else
                --j;
            }
            else
            {
              // The root is cloned before each swap, so shared trees keep their order.
              _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
               members = newMembs;
               newMembs.swapelem(i,j);
              ++i;
              --j;
            }
           }
          // i becomes a new edge: members of [b0, i) rank no later than the pivot, and members of
          // [i, b1) rank no earlier.
          bounds = (_eSeq<int>)bounds.Clone();
	      bounds._iz_insert(1,i);
         }
      }
    }

    /// <summary> True if the sequence is non-strictly descending ordered.
    /// </summary>
    public bool isndec()
    {
      return isOrdered(new _n1_SimpleComparator<T>());
    }

    /// <summary> True if the sequence is non-strictly ascending ordered.
    /// </summary>
    public bool isninc()
    {
      return isOrdered(new _n1_ReverseComparator<T>());
    }

    /// <summary> Destructively sorts the sequence, so that it is non-strictly descending ordered after the method call
    /// </summary>
    public void _iz_permndec()
    {
      sort(new _n1_SimpleComparator<T>());
    }

    /// <summary> Sorts the sequence non-destructively, so that it is non-strictly descending ordered.
    /// </summary>
    public _eSeq<T> permndec()
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.sort(new _n1_SimpleComparator<T>());
      return retVal;
    }

    /// <summary> Destructively sorts the sequence, so that it is non-strictly ascending ordered after the method call
    /// </summary>
    public void _iz_permninc()
    {
      sort(new _n1_ReverseComparator<T>());
    }

    /// <summary> Sorts the sequence non-destructively, so that it is non-strictly ascending ordered.
    /// </summary>
    public _eSeq<T> permninc()
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.sort(new _n1_ReverseComparator<T>());
      return retVal;
    }

    /// <summary> Destructively sorts the sequence to be in the order according to the comparator
    /// </summary>
    public void _iz_perm(_n1_Comparator<T> cp)
    {
      sort(cp);
    }

    /// <summary> Sorts the sequence non-destructively to be in the order according to the comparator
    /// </summary>
    public _eSeq<T> perm(_n1_Comparator<T> cp)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.sort(cp);
      return retVal;
    }

    /// <summary> Returns the possible indexes of the sequence as a set.
    /// </summary>
    public _eSet<int> dom ()
    {
      _eSet<int> retVal = new _eSet<int>();
      int i = 0;
      while (_oHash()!=i)
      {
        // Indexes are appended in ascending order.
        retVal = (_eSet<int>)retVal.Clone();
        retVal.appendToMembers(i);
        i++;
      }
      return retVal;
    }

    /// <summary> Returns the members of the sequence as a set.
    /// </summary>
    public _eSet<T> ran()
    {
      _eSet<T> retVal = new _eSet<T>();
      int i = 0;
      while (_oHash()!=i)
      {
        retVal = (_eSet<T>)retVal.Clone();
        retVal.sappend(members._oIndex(i));
        i++;
      }
      return retVal;
    }

    /// <summary> Returns the elements of the sequence as a sorted bag.
    /// </summary>
    public _eBag<T> ranb()
    {
      _eSeq<T> temp = (_eSeq<T>)Clone();
      temp.sort(new _n1_SimpleComparator<T>());
      // The bag is built directly on the sorted copy's nodes.
      return new _eBag<T>(temp.members);
    }

    /// <summary> Destructively appends the argument sequence to this sequence.</summary>
    public void _osPlusPlus(_eSeq<T> a)
    {
    		if (a._oHash()==0)
    		  return;
    		else if (_oHash()==0)
    		  members = a.members;
    		else
      		  members = members._oPlusPlus(a.members);
    }
    public _eSeq<T> _oPlusPlus(_eSeq<T> a)
    {
    		// When one operand is empty, the other operand itself is returned, not a copy.
    		if (a._oHash()==0)
    		  return this;
    		else if (_oHash()==0)
    		      return a;
    		return new _eSeq<T>(members._oPlusPlus(a.members));
    }

    public T max()
    {
      return minmax(_eRank.above);
    }

    public T min()
    {
      return minmax(_eRank.below);
    }

    /// <summary> duplicates argument b-1 times onto end of sequence</summary>
    public _eSeq<T> rep(int b)
    {
      // Requires b >= 0. b == 1 returns this sequence itself. For example, [x, y].rep(3) gives x,
      // y, x, y, x, y.
      if (b==0)
      	return new _eSeq<T>();
		_eSeq<T> retVal = this;
		  int i = b;
		  while (1!=i)
		  {
		    retVal = (_eSeq<T>)retVal.Clone();
		    retVal._osPlusPlus(this);
		    i--;
		  }
      return retVal;
    }
    
    /// <summary> Inserts the element a destructively in the sequence at the specified integer index. </summary>
    public void _iz_insert(int index, T a)
    {
      doInsert(index,a);
    }

    
    /// <summary> Inserts the element a non-destructively in the sequence at the specified integer index. </summary>
    public _eSeq<T> insert(int index, T a)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.doInsert(index,a);
      return retVal;
    }

    /// <summary> Inserts the given sequence non-destructively in the sequence at the specified integer index. </summary>
    public _eSeq<T> insert(int index, _eSeq<T> a)
    {
      // For example, [1, 2, 3].insert(1, [9]) gives [1, 9, 2, 3].
      return take(index)._oPlusPlus(a)._oPlusPlus(drop(index));
    }

    /// <summary> Removes the element at the specified index destructively from the sequence. </summary>
    public void _iz_remove(int index)
    {
      _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
      members = newMembs;
      newMembs.delete(index,1);
      normalise();
    }

    /// <summary> Returns this sequence with the the specified index element removed. </summary>
    public _eSeq<T> remove(int index)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      _eBaseNode<T> newMembs = (_eBaseNode<T>)retVal.members.Clone();
      retVal.members = newMembs;
      newMembs.delete(index,1);
      retVal.normalise();
      return retVal;
    }

    /// <summary> Removes a length of elements from the specified index in the sequence destructively. </summary>
    public void _iz_remove(int index, int length)
    {
        // A zero length returns early, before any cloning.
        if (length==0) return;
        _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
        members = newMembs;
        newMembs.delete(index,length);
        normalise();
    }

    /// <summary> Returns the sequence with a length of elements from the specified index removed. </summary>
    public _eSeq<T> remove(int index, int length)
    {
      if (length==0) return this;
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      _eBaseNode<T> newMembs = (_eBaseNode<T>)retVal.members.Clone();
      retVal.members = newMembs;
      newMembs.delete(index,length);
      retVal.normalise();
      return retVal;
    }

    /// <summary> Removes all but a length of elements from the specified index in the vector destructively. </summary>
    public void _iz_slice(int index, int length)
    {
      // The drop happens first, so length counts from the new start. For example, slice(2, 3) of
      // seven members keeps indexes 2 to 4.
      if (length == 0)
      	members = new _eLeafNode<T>();
      else
      {
      bool norm = false;
      if (index !=0 )
       if (_oHash() == index)
       	members = new _eLeafNode<T>();
       else
       {
	       _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
	       members = newMembs;
	       newMembs.doDrop(index);
	       norm = true;
	   }
      if (_oHash() != length)
      {
        _eBaseNode<T> newMembs = (_eBaseNode<T>)members.Clone();
        members = newMembs;
        newMembs.doTake(length);
        norm=true;
      }
      // normalise runs once, after both the drop and the take.
      if (norm) normalise();
      }
    }

    /// <summary> Returns the vector with all but a length of elements from the specified index. </summary>
    public _eSeq<T> slice(int index, int length)
    {
      // For example, [a, b, c, d].slice(1, 2) gives [b, c].
      return drop(index).take(length);
    }

    /// <summary> true if the elements of this are not duplicated  may write in the form this.unique()
    /// For any sequence the truth of this predicate indicates that this.ran() is a set with the same number of elements </summary>
    public bool unique()
    {
      return _oHash() == ran()._oHash();
    }
    
    /// <summary> Returns a sequence with the elements of this reversed
    /// For any sequence, this.rev() is the same length as this, and for any f this.rev().f and this.f are permutations</summary>
    public _eSeq<T> rev()
    {
      return new _eSeq<T>(reversedMembers());
    }

    
    public bool _ovIn(T x)
	{
      bool found=false;
      int i = _oHash();
      int j = 0;
      while (i>j && !found)
      {
        found = _eSystem.GenericEquals<T>(_oIndex(j),x);
        if (!found)
          j = _eSystem._oSucc(j);
      }

      return found;
    }

    
    /// <summary> true if the argument occurs as a contiguous part of this sequence.</summary>
    public bool _ovLessLessEq(_eSeq<T> a)
    {
      // k is the last start offset to try; offsets 0 to k are all tried. An empty a matches at
      // offset 0.
      int k = _oHash() - a._oHash();
      if (k<0) return false;
      int i = 0;
      while (k>=i)
      {
        bool retVal = true;
        int j = a._oHash();
        int l = 0;
        while (j>l && retVal)
        {
            retVal = _eSystem.GenericEquals<T>(members._oIndex(i+l),a._oIndex(l));
            if (retVal)
              l = _eSystem._oSucc(l);
        }
        if (retVal)
            return true;
        i++;
      }
      return false;
    }

    /// <summary> true if the argument occurs as a strictly shorter contiguous part of this sequence.
    ///</summary>
    public bool _ovLessLess(_eSeq<T> a)
    {
      return a._oHash() < _oHash() && _ovLessLessEq(a);
    }

    /// <summary> true if the argument is an initial segment of this sequence.</summary>
    public bool begins( _eSeq<T> a)
    {
      // An empty a is always an initial segment.
      if (a._oHash() > _oHash())
        return false;
      bool stillequal = true;
      int j = a._oHash();
      int l = 0;
      while (j>l && stillequal)
      {
        stillequal = _eSystem.GenericEquals<T>(members._oIndex(l),a._oIndex(l));
        if (stillequal)
              l = _eSystem._oSucc(l);
      }
      return stillequal;
    }

    /// <summary> true if the argument is a final segment of this sequence.</summary>
    public bool ends( _eSeq<T> a)
    {
      // A negative offset means a is longer, so it cannot be a final segment.
      int i = _oHash() - a._oHash();
      if (0>i) return false;
      bool retVal = true;
      int j = a._oHash();
      int l = 0;
      while (j>l && retVal)
      {
        retVal = _eSystem.GenericEquals<T>(members._oIndex(i+l),a._oIndex(l));
        if (retVal)
          l = _eSystem._oSucc(l);
      }
      return retVal;
    }

    /// <summary> Returns a sequence of sequences with all the elements of rhs matching token deleted and used as divisions. </summary>
    public _eSeq<_eSeq<T>> split(T token)
    {
      _eSeq<_eSeq<T>> retVal = new _eSeq<_eSeq<T>>();
      int rest=0;
      int j = 0;
      while (_oHash()!=j)
      {
        // For example, [a, t, b, t] split on t gives [[a], [b], []]. Without any token, the result
        // is one part holding the whole sequence.
        if (_eSystem.GenericEquals<T>(_oIndex(j),token))
        {
        	retVal = (_eSeq<_eSeq<T>>)retVal.Clone();
	        retVal._iz_append(slice(rest, j-rest));
	        rest=_eSystem._oSucc(j);
	    }
	    j++;
      }
      return retVal.append(drop(rest));
    }

    /// <summary> Finds the first occurance of the token in a sequence, if not found returns a -1</summary>
    public int findFirst( T token)
    {
      int i = 0;
      while (_oHash()!=i)
      {
        if (_eSystem.GenericEquals<T>(_oIndex(i),token))  return i;
        i++;
      }
      return -1;
    }

    /// <summary> Finds the first occurance of the first sequence in the second.
    ///  if not found returns a -1</summary>
    public int findFirst( _eSeq<T> sub)
    {
      // Start offsets run from 0 to count minus sub length. If sub is longer, no offset is tried.
      // An empty sub is found at 0.
      int i = _oHash() - sub._oHash() + 1;
      int j = 0;
      while (i>j)
      {
        bool retVal = true;
        int k = 0;
        while (retVal && sub._oHash()!=k)
        {
          if (_eSystem.GenericEquals<T>(_oIndex(j+k),sub._oIndex(k)))
          {
            k++;
          }
          else
          {
             retVal = false;
          }
        }
        if (retVal) return j;
        j++;
      }
      return -1;
    }

    /// <summary> Finds the last occurance of the token in a sequence, if not found returns a -1</summary>
    public int findLast( T token)
    {
      int i = _oHash();
      while (i != 0)
      {
        i = _eSystem._oPred(i);
        if (_eSystem.GenericEquals<T>(_oIndex(i),token))
          return i;
      }
      return -1;
    }

    /// <summary> Finds the last occurance of the first sequence in the second if not found returns -1 </summary>
    public int findLast( _eSeq<T> sub)
    {
      // Start offsets are tried from count minus sub length down to 0. An empty sub is found at
      // count.
      int i = 1 + (_oHash() - sub._oHash());
      while (i > 0)
      {
        i = _eSystem._oPred(i);
        bool retVal = true;
        int j = 0;
        while ((retVal &&  sub._oHash()!=j))
        {
          if (_eSystem.GenericEquals<T>(_oIndex(i+j),sub._oIndex(j)))
            ++j;
          else
            retVal = false;
        }
        if (retVal)
          return i;
      }
      return -1;
    }

    public _eRank _lRank(_eSeq<T> rhs)
    {
      // The same reference ranks the same without comparing members.
      if (this == rhs) return _eRank.same;
      int l = _oHash();
      int r = rhs._oHash();
      _eRank final = _eRank.same;
      int j = 0;
      // The first differing member decides. If one sequence is a prefix of the other, the shorter
      // ranks first: [1, 2] ranks below [1, 2, 3].
      while (final == _eRank.same && l!=j && r!=j)
      {
        final = _eSystem._oRank(_oIndex(j),rhs._oIndex(j));
        j++;
      }
      if (final != _eRank.same)
      	return final;
      return _eSystem._oRank(l,r);
    }

    public override _eRank _oRank(Object _lArg)
    {
      if (_lArg is _eSeq<T>)
        return _lRank((_eSeq<T>)_lArg);
      // Arguments that are not sequences of the same T are ranked by class.
      return base._oRank(_lArg);
    }

  // RANK AND COMPARABLE INTERFACE
  //
  // Define compareTo
  public override int CompareTo(Object _lArg)
  {
    // This overrides the class-only CompareTo so that sequences order by their members.
    return _eSystem.RankToInt(_oRank(_lArg));
  }

    public _eSeq<T> _lAppend(T x1)
    {
      // The receiver is unchanged. Chaining from an empty sequence builds a literal, as sort does
      // for its bounds.
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      return retVal;
    }

    public _eSeq<T> _lAppend(T x1, T x2)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      retVal.appendToMembers(x2);
      return retVal;
    }

    public _eSeq<T> _lAppend(T x1, T x2, T x3)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      retVal.appendToMembers(x2);
      retVal.appendToMembers(x3);
      return retVal;
    }

    public _eSeq<T> _lAppend(T x1, T x2, T x3, T x4)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      retVal.appendToMembers(x2);
      retVal.appendToMembers(x3);
      retVal.appendToMembers(x4);
      return retVal;
    }

    public _eSeq<T> _lAppend(T x1, T x2, T x3, T x4, T x5, T x6, T x7, T x8)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      retVal.appendToMembers(x2);
      retVal.appendToMembers(x3);
      retVal.appendToMembers(x4);
      retVal.appendToMembers(x5);
      retVal.appendToMembers(x6);
      retVal.appendToMembers(x7);
      retVal.appendToMembers(x8);
      return retVal;
    }

    public _eSeq<T> _lAppend(T x1, T x2, T x3, T x4, T x5, T x6, T x7, T x8, T x9, T x10, T x11, T x12, T x13, T x14, T x15, T x16)
    {
      _eSeq<T> retVal = (_eSeq<T>)Clone();
      retVal.appendToMembers(x1);
      retVal.appendToMembers(x2);
      retVal.appendToMembers(x3);
      retVal.appendToMembers(x4);
      retVal.appendToMembers(x5);
      retVal.appendToMembers(x6);
      retVal.appendToMembers(x7);
      retVal.appendToMembers(x8);
      retVal.appendToMembers(x9);
      retVal.appendToMembers(x10);
      retVal.appendToMembers(x11);
      retVal.appendToMembers(x12);
      retVal.appendToMembers(x13);
      retVal.appendToMembers(x14);
      retVal.appendToMembers(x15);
      retVal.appendToMembers(x16);
      return retVal;
    }

    /// <summary> Creates the empty sequence.
    /// </summary>
    public _eSeq()
    {
    }

    public _eSeq(T x) : base(x) {}

    /// <summary>
    /// The given node tree is shared, not copied.
    /// </summary>
    public _eSeq(_eBaseNode<T> x) : base(x) {}

    public bool _lEqual(_eSeq<T> arg)
    {
      if (this == arg) return true;
      if(!base._lEqual(arg))
        return false;
      // Sequences sharing one node tree are equal without walking the members.
      if (_jVectors._lSameObject(members,arg.members))
        return true;
      if (arg._oHash() != _oHash())
        return false;
      bool same = true;
      int n = _oHash();
      int i = 0;
      while (n>i && same)
      {
        same = _eSystem.GenericEquals<T>(arg._oIndex(i),_oIndex(i));
        if (same)
          i = _eSystem._oSucc(i);
      }
      return same;
    }

    public bool _oLess(_eSeq<T> _vArg_23_11)
	{
          return (_oRank(_vArg_23_11) == _eRank.below);
	}

    public bool _oLessOrEqual(_eSeq<T> _vArg_23_11)
	{
                return (_oRank(_vArg_23_11) != _eRank.above);
	}

    public override bool Equals(Object _lArg)
	{
	    return (_lArg == this || (_lArg != null && _lArg.GetType()==typeof(_eSeq<T>) && _lEqual((_eSeq<T>)_lArg)));
	}
  } // _eSeq
}
