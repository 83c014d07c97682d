/*
 * Provides generic value types for the runtime: a wrapper that compares and orders by the value it
 * holds, a triple ordered field by field, and a map held as a sequence of key/value pairs sorted
 * by key. Every map lookup goes through matchFirst, which binary-searches for the range of keys
 * ranking the same and then scans that range for an equal key. An empty result range doubles as
 * the insertion point. Methods such as _iz_append, _osIndex and _oaIndex change the map in place,
 * cloning its members node before writing. Append, remove, _oPlusPlus and the set-style operators
 * instead return a new map or one of their inputs.
 */
using System;
using Ralroza;
using _eNat = System.Int32;

namespace Ralroza
{
[Serializable] public sealed class
_eWrapper<T> : _eAny where T : IComparable
{
         public _eWrapper() { value = default(T); }
         public _eWrapper(T x) { value = x; }
         public bool _lEqual(_eWrapper<T> arg) 
  { return object.ReferenceEquals(arg, this) || value.Equals(arg.value); }
         public override bool Equals(Object arg)
  { 
    if (Object.ReferenceEquals(arg, this)) return true;
    _eWrapper<T> theArg= arg as _eWrapper<T>;
    return ((theArg != null) && value.Equals(theArg.value));
  }
         /// <summary>
         /// A null argument ranks this above. Otherwise the sign of CompareTo picks the rank:
         /// wrapped 3 against wrapped 5 gives a negative result and so below.
         /// </summary>
         public _eRank _lRank(_eWrapper<T> arg) 
  { if (arg == null) return _eRank.above;
      int x = value.CompareTo(arg.value);
      if (x > 0) return _eRank.above;
      else if (x < 0) return _eRank.below;
      return _eRank.same;
  }
         /// <summary>
         /// Objects that are not wrappers of the same T are left to the base class ranking.
         /// </summary>
         public override _eRank _oRank(Object y)
  { if (y == null) return _eRank.above;
    _eWrapper<T> arg= y as _eWrapper<T>;
    if (arg == null) return base._oRank(y);
    return _lRank(arg);
  }
    public override int CompareTo(Object arg)
    { return _eSystem.RankToInt(_oRank(arg)); }
         public _eSeq<Char> _rtostring() { return _eSystem._lString(value.ToString()); }
  public T value;
};
[Serializable] public sealed class
_eTriple<X,Y,Z> : _eStorable
  where X : IComparable where Y : IComparable where Z : IComparable
{
  public override _eRank _oRank(Object _lArg) 
  { if (_lArg is _eTriple<X,Y,Z>) return _lRank((_eTriple<X,Y,Z>)_lArg);
      else return base._oRank(_lArg);
  }
  public override int CompareTo(Object _lArg) 
  { return _eSystem.RankToInt(this._oRank(_lArg)); }
  /// <summary>
  /// Ordering is lexicographic: y is consulted only when x ranks same, and z only when y does too.
  /// So (1,2,3) against (1,4,0) ranks below, because 2 is below 4.
  /// </summary>
  public _eRank _lRank(_eTriple<X,Y,Z> a)
  { if (object.ReferenceEquals(this, a)) return _eRank.same;
      _eRank _dr1 = _eSystem._oRank(x, a.x);
      if (_dr1 == _eRank.same)
        { _eRank _dr2 = _eSystem._oRank(y, a.y);
          if (_dr2 != _eRank.same) return _dr2;
          return _eSystem._oRank(z, a.z);
        }
      else return _dr1;
  }
  public override _eSeq<Char> toString()
  { return _eSystem._ltoString(x).prepend('(').append(',')._oPlusPlus(_eSystem._ltoString(y).append(','))
      ._oPlusPlus(_eSystem._ltoString(z).append(')'));
  }
  public _eTriple(X _vx,Y _vy,Z _vz) {x = _vx;y = _vy;z = _vz;}
  public bool _lEqual(_eTriple<X,Y,Z> _vArg_11_9) {
    return (object.ReferenceEquals(this, _vArg_11_9) || (_eSystem.GenericEquals(_vArg_11_9.x, x) && _eSystem.GenericEquals(_vArg_11_9.y, y) && _eSystem.GenericEquals(_vArg_11_9.z, z)));
  }
  public bool _oLess(_eTriple<X,Y,Z> _vArg_11_9) {return (_oRank(_vArg_11_9) == _eRank.below);}
  public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(_eTriple<X,Y,Z>) && _lEqual((_eTriple<X,Y,Z>)_lArg));}
  public X x;
  public Y y;
  public Z z;
}
[Serializable] public sealed class
_eMap<X,Y> : _eCollection<_ePair<X,Y>>
 where X : IComparable where Y : IComparable
{
/// <summary>
/// Returns the half-open position range [low, high) of members whose key ranks the same as x. When
/// there is no such member, it returns an empty range low == high at the position where x would be
/// inserted. The first loop bisects until any matching position is found. The two later loops
/// bisect between low and that position, and between it and high, to reach the first match and one
/// past the last. With keys [1,3,3,5], x = 3 first hits position 2 and ends as (1,3); x = 4 ends as
/// (3,3).
/// </summary>
private _eMultiple_2<_eNat,_eNat> binSearchDom(X x)
{  _eNat low = 0;
   _eNat high = members._oHash();
   bool found = false;
   _eNat foundPos = 0;  
   while (!found && low != high)
   { foundPos = _eSystem._oDiv(low + high,2);
     _eRank _dr3 = _eSystem._oRank(x,members._oIndex(foundPos).x);
     if (_dr3 == _eRank.above)
       low = _eSystem._oSucc(foundPos);
     else if (_dr3 == _eRank.below)
       high = foundPos; 
     else  found = true; }
      if (found)
      { // check to see if there is an earlier match
        _eNat highTemp = foundPos; _eNat mid; 
        while (low != highTemp)
        { mid = _eSystem._oDiv(low + highTemp,2);
          if (_eSystem._oRank(x,members._oIndex(mid).x) == _eRank.above)
            low = _eSystem._oSucc(mid);
          else highTemp = mid; }
       // check to see if there is a later match
       _eNat lowTemp = foundPos;
        while (high != lowTemp)
        { mid = _eSystem._oDiv(high + lowTemp,2);
          if (_eSystem._oRank(x,members._oIndex(mid).x) == _eRank.below)
            high = mid;
          else lowTemp = _eSystem._oSucc(mid); 
        }
      }
      return new _eMultiple_2<_eNat,_eNat>(low,high);
}
/// <summary>
/// Keys ranking the same need not be equal, so the range is scanned for one that GenericEquals the
/// element. The result starts at that position, or at the range end when none is equal, which reads
/// as absent.
/// </summary>
private _eMultiple_2<_eNat,_eNat> matchFirst(X elem)
{
        _eMultiple_2<_eNat,_eNat> binResult = binSearchDom(elem);
        _eNat i;
        for (i = binResult._v0; i != binResult._v1; i = i + 1)
          if (_eSystem.GenericEquals(elem, members._oIndex(i).x)) 
          break;
     return new _eMultiple_2<_eNat,_eNat>(i,binResult._v1);
}
/// <summary>
/// Orders by size first. For equal non-zero sizes, only the last keys and then the first keys are
/// compared, so {1,2,9} and {1,5,9} rank same. Values are never compared.
/// </summary>
public _eRank _nz_Rank(_eBaseNode<_ePair<X,Y>> otherMembers)
{ _eNat thisSize = _oHash();
  _eNat otherSize = otherMembers._oHash();
if (otherSize < thisSize) return _eRank.above;
else if (thisSize < otherSize) return _eRank.below;
else if (thisSize == 0 && otherSize == 0) return _eRank.same;
else
{ // if size is the same do the first and last
  _eRank result = _eSystem._oRank(members._oIndex(_eSystem._oPred(thisSize)).x,
                                     otherMembers._oIndex((_eSystem._oPred(thisSize))).x);
  if (result != _eRank.same) return result;
  result = _eSystem._oRank(members._oIndex(0).x,
                                     otherMembers._oIndex(0).x);
  if (result != _eRank.same) return result;
  return _eRank.same;
 }

}
public override _eSeq<Char> toString()
{ 
   _eSeq<_eSeq<Char>> temp1 = new _eSeq<_eSeq<Char>>();
   _eNat tempHash = members._oHash();
    for (_eNat counter = 0; counter < tempHash; counter = _eSystem._oSucc(counter))
    { _ePair<X,Y> x = members._oIndex(counter); 
      temp1 = temp1.append(_eSystem._ltoString(x.x)
                ._oPlusPlus(_eSystem._lString("->"))._oPlusPlus(_eSystem._ltoString(x.y)));
    }
    _eSeq<Char> temp2 = RtsGlobals.interleave(temp1,_eSystem._lString(","));
    return _eSystem._lString("map{")._oPlusPlus(temp2.append('}')); 
}
public bool _ovIn(X a) 
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(a);
       return (!(result._v1 == result._v0));
}
/// <summary>
/// Precondition: the key is present, as _ovIn reports. No match check is made, so an absent key
/// reads position _v0, its insertion point.
/// </summary>
public Y _oIndex(X a)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(a);       
       return members._oIndex(result._v0).y;
}
/// <summary>
/// Same precondition as _oIndex. Replaces members with a clone, stores GenericClone of the key's
/// value back at that position and returns it, so the caller works on the value now held by this
/// map.
/// </summary>
public Y _osIndex(X a)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(a);
       _eBaseNode<_ePair<X,Y>> temp= 
              (_eBaseNode<_ePair<X,Y>>) members.Clone();members = temp;
       Y temp2 = _eSystem.GenericClone(members._oIndex(result._v0).y);
       members._osIndex(result._v0).y = temp2;
       return temp2;
}
/// <summary>
/// Overwrites the value of a key that must already be present; it never inserts.
/// </summary>
public void _oaIndex(X a, Y _lExpr)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(a);
       _eBaseNode<_ePair<X,Y>> temp=
              (_eBaseNode<_ePair<X,Y>>) members.Clone();members = temp;
       temp._osIndex(result._v0).y = _lExpr;
}
public _eGuardedObject<Y> testIndex(X a)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(a);
   if (result._v1 == result._v0) return new _eGuardedObject<Y>();
   else return new _eGuardedObject<Y>(members._oIndex(result._v0).y);
}
/// <summary>
/// Merges in place. An empty other changes nothing, and an empty this takes other's members node
/// itself. Otherwise each pair goes through _iz_append, so other's value wins on a shared key.
/// </summary>
public void _osPlusPlus(_eMap<X,Y> other)
{ 
  _eNat sizeOther = other._oHash();
  if (sizeOther == 0) return;
  if (_oHash() == 0) 
    { members = other.members;
      return; }
  for (_eNat i = 0; i != sizeOther; i = _eSystem._oSucc(i))
    _iz_append(other.members._oIndex(i));
}
/// <summary>
/// Uses the same override rule as _osPlusPlus but does not mutate. The result is cloned before
/// every append so this is never changed, and an empty side returns the other map object itself.
/// </summary>
public _eMap<X,Y> _oPlusPlus(_eMap<X,Y> other)
{ 
  _eNat sizeOther = other._oHash();
  if (sizeOther == 0) return this;
  if (_oHash() == 0) return other;
  _eMap<X,Y> result= this;
  for (_eNat i = 0; i != sizeOther; i = _eSystem._oSucc(i))
  { result = (_eMap<X,Y>)result.Clone(); 
    result._iz_append(other.members._oIndex(i));}
  return result;
}
/// <summary>
/// Domain subtraction: keeps the entries whose key is not in rhs, copied in their existing order,
/// and returns this when either side is empty.
/// </summary>
public _eMap<X,Y> _oMinusMinus(_eSet<X> rhs)
{    _eNat sizeThis = this._oHash();
  if (rhs._oHash() == 0 || sizeThis == 0) return this;
  _eMap<X,Y> result= new _eMap<X,Y>();
  for (_eNat i = 0; i != sizeThis; i = _eSystem._oSucc(i))
    if (!rhs._ovIn(members._oIndex(i).x))
    { result= (_eMap<X,Y>)result.Clone();
      result.appendToMembers(members._oIndex(i));}
  return result;
}
/// <summary>
/// Domain restriction: keeps only the entries whose key is in rhs; an empty rhs gives an empty map.
/// </summary>
public _eMap<X,Y> _oStarStar(_eSet<X> rhs)
{ if (rhs._oHash() == 0) return new _eMap<X,Y>();
  _eNat sizeThis = this._oHash();
  _eMap<X,Y> result= new _eMap<X,Y>();
  for (_eNat i = 0; i != sizeThis; i = _eSystem._oSucc(i))
  {if (rhs._ovIn(members._oIndex(i).x))
    { result = (_eMap<X,Y>)result.Clone(); 
      result.appendToMembers(members._oIndex(i));}}
  return result;
}
/// <summary>
/// True when no key of this map is a key of rhs, and also when either side is empty.
/// </summary>
public bool _oHashHash(_eMap<X,Y> rhs)
{  _eNat sizeThis = this._oHash();
  if (sizeThis == 0 || rhs._oHash() == 0) return true;
  for (_eNat i = 0; i != sizeThis; i = _eSystem._oSucc(i))
   if (rhs._ovIn(members._oIndex(i).x)) return false;
  return true;
}
public bool _oHashHash(_eSet<X> rhs)
{  _eNat sizeThis = this._oHash();
  if (sizeThis == 0 || rhs._oHash() == 0) return true;
  for (_eNat i = 0; i != sizeThis; i = _eSystem._oSucc(i))
   if (rhs._ovIn(members._oIndex(i).x)) return false;
  return true;
}
public _eSet<X> dom()
{ _eSet<X> l = new _eSet<X>();
  for (_eNat i =0; i != members._oHash(); i = _eSystem._oSucc(i))
    { l = (_eSet<X>)l.Clone(); l.appendToMembers(members._oIndex(i).x);}
  return l;
}
public _eSet<Y> ran()
{ _eSet<Y> l = new _eSet<Y>();
  _eNat thisSize = _oHash();
  for (_eNat i = 0; i != thisSize; i = _eSystem._oSucc(i))
  {  l = l.append(members._oIndex(i).y);}
  return l;
}
/// <summary>
/// Walks positions 0 to size - 1 through a bag of that range and collects each position's value
/// into a bag.
/// </summary>
public _eBag<Y> ranb()
{ _eBag<Y> l = new _eBag<Y>();
  _eBag<_eNat> doms = _eSystem._oRange(0,_eSystem._oPred(_oHash())).ranb();
  _eNat szDoms = doms._oHash(); 
  for (_eNat i = 0; i < szDoms; i = _eSystem._oSucc(i))
  {  l = l.append(members._oIndex(doms._oIndex(i)).y);}
  return l;
} 
public _eSet<_ePair<X,Y>> pairs()
{ _eSet<_ePair<X,Y>> l = new _eSet<_ePair<X,Y>>();
  _eNat thisSize = _oHash();
  for (_eNat i = 0; i != thisSize; l = l.append(members._oIndex(i)), i = _eSystem._oSucc(i));
  return l;
}
/// <summary>
/// Inserts a new key at its sorted position, or overwrites the value of an existing one, in place.
/// An empty map is given a single leaf node.
/// </summary>
public void _ir_append(X a, _eRtArrow _t0, Y b)
{
    if (members._oHash() == 0) 
    { members = new _eLeafNode<_ePair<X,Y>>(new _ePair<X,Y>(a,b));
            return; }
    // square brackets - perform a weak update
    // find the insert location 
    _eMultiple_2<_eNat,_eNat> result = matchFirst(a);
    if (result._v1 == result._v0) 
        doInsert(result._v1,new _ePair<X,Y>(a,b));
    else
    { 
       _eBaseNode<_ePair<X,Y>> temp = 
              (_eBaseNode<_ePair<X,Y>>) members.Clone();members = temp;
       temp._osIndex(result._v0).y = b;
    }
} 
public _eMap<X,Y> _nr_append(X a, _eRtArrow _t0, Y b)
{ 
    return append(new _ePair<X,Y>(a,b));
}
/// <summary>
/// Same as _ir_append but takes a pair. Inserting at the point matchFirst reports keeps members
/// sorted by key, and an existing key gets the new value after the members node is cloned.
/// </summary>
public void _iz_append(_ePair<X,Y> a) 
{
    if (members._oHash() == 0) 
            { members = new _eLeafNode<_ePair<X,Y>>(a);
            return; }
    // find the insert location 
    _eMultiple_2<_eNat,_eNat> result = matchFirst(a.x);
    if (result._v1 == result._v0) 
        doInsert(result._v1,a);
    else
    { // assumes allocate on write policy
       _eBaseNode<_ePair<X,Y>> temp = 
              (_eBaseNode<_ePair<X,Y>>) members.Clone();members = temp;
       temp._osIndex(result._v0).y = a.y;
    }
}
/// <summary>
/// Non-mutating counterpart of _iz_append: clones the map, and also its members node when
/// overwriting, then returns the copy. An empty map yields a new single-pair map.
/// </summary>
public _eMap<X,Y> append(_ePair<X,Y> a) 
{ 
    if (members._oHash() == 0) return new _eMap<X,Y>(a);
    // find the insert location 
    _eMultiple_2<_eNat,_eNat> result = matchFirst(a.x);
    if (result._v1 == result._v0) 
       // the following is an appendment do a lazy clone on the outside node
        { // make sure we clone 
            _eMap<X,Y> temp = (_eMap<X,Y>)this.Clone();
            temp.doInsert(result._v1,a);
            return temp;
        }
    else
    { _eMap<X,Y> temp=(_eMap<X,Y>)this.Clone();
      // assumes allocate on write policy
      _eBaseNode<_ePair<X,Y>> temp3 = 
              (_eBaseNode<_ePair<X,Y>>) temp.members.Clone();
      temp.members = temp3;
      temp3._osIndex(result._v0).y = a.y;
      return temp;       
    }
}
/// <summary>
/// Deletes the first entry equal to the key, cloning the node first; an absent key changes nothing.
/// </summary>
public void _iz_remove(X el)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(el);
    if (result._v1 != result._v0)
    { _eBaseNode<_ePair<X,Y>> temp = (_eBaseNode<_ePair<X,Y>>)members.Clone();members=temp;temp.delete(result._v0,1);}
}
/// <summary>
/// Returns this itself when the key is absent; otherwise returns a cloned map without that entry.
/// </summary>
public _eMap<X,Y> @remove(X el)
{ _eMultiple_2<_eNat,_eNat> result = matchFirst(el);
    if (result._v1 == result._v0)return this;
    _eMap<X,Y> temp = (_eMap<X,Y>)Clone();
    _eBaseNode<_ePair<X,Y>> temp2 = (_eBaseNode<_ePair<X,Y>>)temp.members.Clone();
    temp.members = temp2;
    temp2.delete(result._v0,1);
    return temp;
}
         public _eRank _lRank(_eMap<X,Y> rhs)
     { if (object.ReferenceEquals(this, rhs)) return _eRank.same;
         return this._nz_Rank(rhs.members);
     }
         public override _eRank _oRank(Object _lArg)
     { if (_lArg is _eMap<X,Y>) return _lRank((_eMap<X,Y>)_lArg);
       else return base._oRank(_lArg);
     }
         public override int CompareTo(Object _lArg)
     { return _eSystem.RankToInt(this._oRank(_lArg)); }
  /// <summary>
  /// Pairs the i-th key with the i-th value via treeit; a repeated key keeps the value given last.
  /// </summary>
  public _eMap(_eSeq<X> a, _eRtArrow _t0, _eSeq<Y> b) : base(_eMap<X,Y>.treeit(a,b).members) {}
  public _eMap() : base() {}    
  public _eMap(_ePair<X,Y> a) : base(a) {}       
  public _eMap(_eSet<_ePair<X,Y>> a) : base(a.members) {} 
  public _eMap(_eSeq<_ePair<X,Y>> a) : base(a.ran().members) {}      
  /// <summary>
  /// Cheap checks come first: same object, base equality, a shared members node, then sizes.
  /// Otherwise every key must be in arg with a GenericEquals value, and the loop stops at the first
  /// failure.
  /// </summary>
  public bool _lEqual(_eMap<X,Y> arg) 
  { 
    if (object.ReferenceEquals(this, arg)) return true;
    if (!base._lEqual(arg)) return false;
    if (_jVectors._lSameObject(members, arg.members)) return true;
    if (arg._oHash() != _oHash()) return false;
      bool partialResult = true;
      _eNat sz = members._oHash();
      for (_eNat counter = 0; counter < sz && partialResult; )
      {   partialResult = (arg._ovIn(members._oIndex(counter).x) && _eSystem.GenericEquals(arg._oIndex(members._oIndex(counter).x),members._oIndex(counter).y));
          if (partialResult)counter = counter + 1;}
      return partialResult;
  }
  public bool _oLess(_eMap<X,Y> _vArg_21_5) {return (_oRank(_vArg_21_5) == _eRank.below);}
  public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(_eMap<X,Y>) && _lEqual((_eMap<X,Y>)_lArg));}
/// <summary>
/// Builds the map by inserting pairs one by one with _iz_append, so the result is sorted and a
/// later duplicate key overwrites an earlier value.
/// </summary>
static private _eMap<X,Y> treeit(_eSeq<X>a, _eSeq<Y> b)
  { _eMap<X,Y> result= new _eMap<X,Y>();
    for (_eNat i = 0; i != a._oHash(); i = _eSystem._oSucc(i))
    {
      result = (_eMap<X,Y>) result.Clone();
      result._iz_append(new _ePair<X,Y>(a._oIndex(i),b._oIndex(i)));
    }
    return result;
  }
}
}
