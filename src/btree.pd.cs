/*
 * Stores a sequence in a balanced tree whose leaves keep up to _emaxLeafSize elements in a vector
 * and whose branches keep up to _emaxBranchSize children, caching their level and total element
 * count. Indexed reads and writes, range deletes and searches go through insertpoint, which turns
 * an absolute index into a child number and an offset inside that child. Appends and inserts run
 * bottom-up: a full node returns an overflow node (through an out parameter or the second pair
 * member), and the parent adds it as a sibling or hands it further up when it is full too.
 * Concatenation with _oPlusPlus merges equal-level nodes and otherwise descends along the last or
 * first child of the taller side. Methods that change a node put a clone of its vector in place
 * before changing it, while the pair-returning methods work on a Clone of the node; any case none
 * of the guards covers throws _xNoChoice.
 */
namespace Ralroza {
using System;

// Public declaration

public static class _jBtree {
  /// <summary>
  /// Leaf capacity: a leaf at this length takes no more elements, and the next one goes into a new
  /// overflow leaf.
  /// </summary>
  public static readonly int    _emaxLeafSize = 32;
  /// <summary>
  /// Branch fan-out limit: a branch with this many children hands an overflow child up to its
  /// parent instead of growing.
  /// </summary>
  public static readonly int    _emaxBranchSize = 16;

  /// <summary>
  /// Builds a one-element tree of height lev: a leaf for 0, otherwise a branch whose only child is
  /// a tree built with the _oPred of lev. sAppend uses it to give an empty branch a first child of
  /// the matching height.
  /// </summary>
  public static _eBaseNode<X> _emakeTree<X>(X x, int lev)  where X: IComparable {
      return lev == 0
               ? new _eLeafNode<X>(x)
               : (_eBaseNode<X>) new _eBranchNode<X>(_jBtree._emakeTree(x, _eSystem._oPred(lev)));
    }
  }
  
  // Class declarations

 [Serializable]
 public sealed class _eLeafNode<X> : _eBaseNode<X> where X: IComparable {
   // Constructors

   public _eLeafNode() {
     v = new _eVector<X>();
   }

   public _eLeafNode(X x) {
     v = new _eVector<X>(1, x);
   }

   public _eLeafNode(_eSection<X> sec) {
     v = new _eVector<X>(sec);
   }

   // Useful methods

   public override int level() {
     return 0;
   }

   /// <summary>
   /// A leaf reads its element count from the vector's _oHash, while a branch returns its cached
   /// len.
   /// </summary>
   public override int length() {
     return v._oHash();
   }

   /// <summary>
   /// Pure append. While there is room it returns a copy extended by a, with null second. A full
   /// leaf comes back unchanged with a one-element leaf as _v1. Example: at 32 elements the pair is
   /// (this, leaf [a]), and the parent must place the second leaf.
   /// </summary>
   public override _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>> append(X a) {
     if (length() < _jBtree._emaxLeafSize) {
       // Both the node and its vector are cloned, so the add goes to the copy's own vector and not
       // to the vector this leaf holds.
       _eLeafNode<X> result = (_eLeafNode<X>) this.Clone();
       _eVector<X> w = (_eVector<X>) result.v.Clone();
       result.v = w;
       w.add(a);
       return new _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>>(result, null);
     }
     return new _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>>(this, new _eLeafNode<X>(a));
   }

   public override X _oIndex(int i) {
     return v._oIndex(i);
   }

   /// <summary>
   /// Like every mutating leaf method, this puts a cloned vector in v first and then works on that
   /// clone.
   /// </summary>
   public override X _osIndex(int i) {
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     return new_this._osIndex(i);
   }

   public override void _oaIndex(int i, X _lExpr) {
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     new_this._oaIndex(i, _lExpr);
   }

   // Merging leaf nodes removes an underflow condition

   public override _eBaseNode<X> _oPlusPlus(_eBaseNode<X> a) {
     // Two leaves that fit together become one leaf: a's elements are inserted after this leaf's
     // last element in a copy. Example: 10 + 20 = 30, which is at most 32, so the result is one
     // leaf of 30.
     if ((a.level() == 0) && (a.length() + length() <= _jBtree._emaxLeafSize)) {
       _eLeafNode<X> result = (_eLeafNode<X>) this.Clone();
       _eVector<X> new_this = (_eVector<X>) (result.v.Clone());
       result.v = new_this;
       new_this.insertSlice(((_eLeafNode<X>) a).v.getSection(),
                            v._oHash(), 0,
                            ((_eLeafNode<X>)a).v._oHash());
       return result;
     } else {
         // Two leaves that overflow one: the copy of this leaf is topped up from the front of a,
         // and the rest of a forms a second leaf. Both go under a new branch. Example: 20 + 20
         // gives fillup 12, so the branch holds a leaf of 32 and a leaf of 8.
         if ((a.level() == 0) && (_jBtree._emaxLeafSize < a.length() + length())) {
           // fillup is 0 when this leaf is already full, so a then stays whole as the second leaf.
           int fillup = length() < _jBtree._emaxLeafSize ? _jBtree._emaxLeafSize - length() : 0;
           _eLeafNode<X> result = (_eLeafNode<X>) this.Clone();
           _eVector<X> new_this = (_eVector<X>) (result.v.Clone());
           result.v = new_this;
           new_this.insertSlice(((_eLeafNode<X>) a).v.getSection(), v._oHash(), 0, fillup);
           // rest.delete puts a cloned vector in place before deleting, so a's own vector keeps
           // its leading elements.
           _eLeafNode<X> rest = (_eLeafNode<X>) a.Clone();
           rest.delete(0, fillup);
           return new _eBranchNode<X>(result, rest);
         } else {
           // A taller right operand takes this leaf along its leftmost path through prepend.
           if (0 < a.level()) {
             return ((_eBranchNode<X>) a).prepend(this);
           } else {
             throw new _xNoChoice("Btree.pd:211,26");
           }
         }
       }
   }

   public override void delete(int index, int len) {
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     new_this.delete(index, len);
   }

   /// <summary>
   /// In-place append. It adds to this leaf while there is room and leaves returnParam null. A full
   /// leaf stays as it is, and the element comes back in a new leaf for the caller to add after it.
   /// </summary>
   public override void sAppend(X appendee, out _eBaseNode<X> returnParam) {

     if (length() < _jBtree._emaxLeafSize) {
       _eVector<X> new_this = (_eVector<X>) (v.Clone());
       v = new_this;
       new_this.add(appendee);
       returnParam = null;
       return;
     } else {
       if (_jBtree._emaxLeafSize == length()) {
         returnParam = new _eLeafNode<X>(appendee);
         return;
       } else {
         throw new _xNoChoice("Btree.pd:221,25");
       }
     }
   }

   /// <summary>
   /// Keeps the first index elements. It deletes from index to the end, taking the length from the
   /// old vector. Example: 10 elements with index 4 deletes 6 and keeps positions 0 to 3.
   /// </summary>
   public override void doTake(int index) {
     _eVector<X> v_old = v;
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     new_this.delete(index, v_old._oHash() - index);
   }

   /// <summary>
   /// Removes the first index elements and keeps the tail.
   /// </summary>
   public override void doDrop(int index) {
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     new_this.delete(0, index);
   }

   /// <summary>
   /// In-place insert. With room, the item goes straight in. In a full leaf with index at the end,
   /// the item becomes the overflow leaf by itself. In a full leaf with index inside, the last
   /// element moves to the overflow leaf and then the item is inserted, so the leaf stays at
   /// capacity and order is kept. The caller places returnMember right after this leaf.
   /// </summary>
   public override void insert(int index, X item, out _eBaseNode<X>  returnMember) {
     int oldsize = v._oHash();
     if (oldsize < _jBtree._emaxLeafSize) {
       _eVector<X> new_this = (_eVector<X>) (v.Clone());
       v = new_this;
       new_this.insert(index, item);
       returnMember = null;
       return;
     } else {
       if (_jBtree._emaxLeafSize == oldsize && index == oldsize) {
         returnMember = new _eLeafNode<X>(item);
         return;
       } else {
       if (_jBtree._emaxLeafSize == oldsize && index < oldsize) {
         // The last element is copied into the overflow leaf before it is deleted here.
         returnMember = new _eLeafNode<X>(v._oIndex(_eSystem._oPred(oldsize)));
         _eVector<X> new_this = (_eVector<X>) (v.Clone());
         v = new_this;
         new_this.delete(_eSystem._oPred(oldsize), 1);
         _eVector<X> new_this1 = (_eVector<X>) (v.Clone());
         v = new_this1;
         new_this1.insert(index, item);
         return;
       } else {
             throw new _xNoChoice("Btree.pd:266,22");
           }
       }
     }
   }

   /// <summary>
   /// Linear search over positions a up to, but not including, b, using GenericEquals. It returns
   /// the first matching position, or b when there is none, so callers test the result against b
   /// for a miss.
   /// </summary>
   public override int matchFirst(int a, int b, X x) {
     int r = a;
     while (b != r) {
       if (_eSystem.GenericEquals<X>(v._oIndex(r), x)) return r;
       r = r + 1;
     }
     return r;
   }

   public override void swapelem(int a, int b) {
     _eVector<X> new_this = (_eVector<X>) (v.Clone());
     v = new_this;
     new_this.swapelem(a, b);
   }

   /// <summary>
   /// A leaf needs no reshaping.
   /// </summary>
   public override _eBaseNode<X> normalise() {
     return this;
   }

   // Representation

   private _eVector<X>    v;

   // Comparison

   public bool _lEqual(_eLeafNode<X> _vArg_168_9) {
     if (this == _vArg_168_9) return true;
     // Leaves compare by their vectors alone.
     return _vArg_168_9.v._lEqual(v);
   }

   /// <summary>
   /// Equals demands the exact type _eLeafNode&lt;X&gt;, so a leaf never equals a branch, even one
   /// holding the same elements.
   /// </summary>
   public override bool Equals(Object _lArg) {
     return (_lArg == this)
            ||
            (_lArg != null
             && _lArg.GetType() == typeof(_eLeafNode<X>)
             && this._lEqual((_eLeafNode<X>) _lArg));
   }
 }

 [Serializable]
 public sealed class _eBranchNode<X>  : _eBaseNode<X> where X: IComparable {
   // Representation

   private int lev;
   /// <summary>
   /// Children in sequence order. The constructors set lev one step above the first child's level.
   /// </summary>
   private _eVector<_eBaseNode<X>> branch;
   /// <summary>
   /// Cached element count of all children. It lets length() and the index == len checks skip a
   /// walk, and every mutating method updates it.
   /// </summary>
   private int len;

   // Builds a tree from a section, one full leaf at a time
   private static _eBranchNode<X> buildFromSection(_eSection<X> sec) {
     // The first leaf takes the first _emaxLeafSize elements, then later leaves of that size (the
     // last one shorter) are appended. When the root passes back an overflow, a new root is made
     // over the old root and the overflow, so height grows. Example: 40 elements give a leaf of 32
     // and a leaf of 8 under one branch.
     _eBranchNode<X> arg = new _eBranchNode<X>(
                           new _eLeafNode<X>(sec.slice(0, _jBtree._emaxLeafSize))
                                               );
     // i advances by each leaf's extent and the loop ends when it reaches sec.filled().
     for (int i = _jBtree._emaxLeafSize; i != sec.filled();) {
       int fillupextent = i + _jBtree._emaxLeafSize <= sec.filled() ? _jBtree._emaxLeafSize :
                           sec.filled() - i;
       _eLeafNode<X> arg1 = new _eLeafNode<X>(
                            sec.slice(i, fillupextent)
                                               );
       // The two-argument append changes its node in place, so it is called on a clone of arg.
       arg = (_eBranchNode<X>) arg.Clone();
       _eBranchNode<X> returnParam;
       arg.append(arg1, out returnParam);
       if (returnParam != null) {
           arg = new _eBranchNode<X> (arg, 
                                      returnParam 
                                      );
         }
       i = i + fillupextent;
     }
     return arg;
   }
 
   // Useful routines

   public override int level() { return lev; }

   public override int length() { return len; }

   /// <summary>
   /// Puts the shorter tree a in front of this one. If a is one level below, it is joined with the
   /// first child, otherwise the first child prepends it recursively. A result at child level
   /// replaces the head and len grows by a.length(). A result that reached this level replaces the
   /// head's place by being joined with the remaining children.
   /// </summary>
   public _eBranchNode<X> prepend(_eBaseNode<X> a) {
     _eBaseNode<X> rl = _eSystem._oPred(level()) == a.level() ?
                          a._oPlusPlus(branch.head()) :
                          ((_eBranchNode<X>) branch.head()).prepend(a);
     if (_eSystem._oPred(lev) == rl.level()) {
       _eBranchNode<X> newret = (_eBranchNode<X>) this.Clone();
       _eVector<_eBaseNode<X>> newnewret = (_eVector<_eBaseNode<X>>) newret.branch.Clone();
       newret.branch = newnewret;
       newnewret._sa_head(rl);
       newret.len = newret.len + a.length();
       return newret;
     } else {
         if (lev == rl.level()) {
           _eBranchNode<X> newret = (_eBranchNode<X>) this.Clone();
           // The head's length is taken off len before the head is removed, because rl already
           // holds those elements.
           newret.len = newret.len - newret.branch.head().length();
           _eVector<_eBaseNode<X>> newnewret = (_eVector<_eBaseNode<X>>) newret.branch.Clone();
           newret.branch = newnewret;
           newnewret.delete(0, 1);
           return (_eBranchNode<X>) rl._oPlusPlus(newret);
         }
       }
     throw new _xNoChoice("Btree.pd:416,29");
   }

   /// <summary>
   /// Pure one-element append through the last child. An overflow becomes a new last child when
   /// there is room. Otherwise this comes back unchanged, with a new branch around the overflow as
   /// _v1. Without overflow, the last child is replaced by its extended copy and len grows by 1.
   /// </summary>
   public override _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>> append(X a) {
     _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>> returned = branch.last()
                 .append(a);
     if (returned._v1 != null) {
       if (branch._oHash() < _jBtree._emaxBranchSize) {
         _eBranchNode<X> result = (_eBranchNode<X>)this.Clone();
         // The overflow node holds only the new element, so len grows by its length.
         result.len = result.len + returned._v1.length();
         _eVector<_eBaseNode<X>> res = (_eVector<_eBaseNode<X>>) result.branch.Clone();
         result.branch = res;
         res.add(returned._v1);
         return new _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>>(result, null);
       } else {

           return new _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>> (
                   this,
                   new _eBranchNode<X> (
                     returned._v1 
                    )
                    );
         }
     } else {
       _eBranchNode<X> result = (_eBranchNode<X>)this.Clone();
       _eVector<_eBaseNode<X>> res = (_eVector<_eBaseNode<X>>) result.branch.Clone();
       result.branch = res;       
       res._sa_last(returned._v0);
       result.len = result.len + 1;
       return new _eMultiple_2<_eBaseNode<X>, _eBaseNode<X>>(result, null);
     }
   }

   /// <summary>
   /// In-place append of a whole leaf, used by buildFromSection. At level 1 the leaf becomes a
   /// child if there is room, otherwise it is passed back inside a new branch. Higher levels
   /// recurse into the last child and add or pass back its overflow the same way. A null passback
   /// means the leaf was absorbed.
   /// </summary>
   public void append  (_eLeafNode<X> x, out _eBranchNode<X> passback) {
     if (1 == lev && branch._oHash() < _jBtree._emaxBranchSize) {
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       new_this1.add(x);
       len = len + x.length();
       passback = null;
       return;
     } else {
       if (1 == lev && branch._oHash() == _jBtree._emaxBranchSize) {
         passback = new _eBranchNode<X>(x);
         return;
       } else {
       if (1 < lev) {
         // The children vector is cloned before _sm_last fetches the last child, which is then
         // changed in place.
         _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
         branch = new_this1;
         _eBranchNode<X> overflow;
         ((_eBranchNode<X>) new_this1._sm_last()).append(x, out overflow);
         if (overflow == null) {
           passback = null;
           len = len + x.length();
           return;
         } else {
           if (branch._oHash() < _jBtree._emaxBranchSize) {
             _eVector<_eBaseNode<X>> new_this4 = (_eVector<_eBaseNode<X>>) (branch.Clone());
             branch = new_this4;
             new_this4.add(overflow);
             len = len + x.length();
             passback = null;
             return;
           } else {
             passback = new _eBranchNode<X>(overflow);
             return;
             }
           }
         } else {
             throw new _xNoChoice("Btree.pd:482,18");
           }
       }
     }
   }

   // Locates the child holding index and the offset within that child
  public _eMultiple_2<int, int> insertpoint(int index) {
     // index == len points one past the last child with offset 0, the spot where an append goes.
     if (len == index) {
       return new _eMultiple_2<int, int>
         (branch._oHash(), 0);
     } else {
       // Walks the children, subtracting their lengths until the remainder falls inside one.
       // Example: with lengths 32, 32, 10, index 40 gives (1, 8), and index 64 ends the loop with
       // arg 0 at (2, 0).
       int r = 0; int n = 0;
       int arg = index;
       // Stopping at arg 0 makes an index on a child boundary map to the next child at offset 0.
       while (!(arg == 0 || branch._oHash() == r)) {
         n = branch._oIndex(r).length();
         if (arg < n) {
           return new _eMultiple_2<int, int>(r, arg);
         } else {
           arg = arg - n;
           r += 1;
         }
       }
       return new _eMultiple_2<int, int>(r, arg);
     }
   }

   /// <summary>
   /// Joins this and then a. Equal levels go to merge. A lower a is joined onto the last child: a
   /// result still one level down fills the last slot, and a result that reached this level
   /// replaces the old last child and is merged in. A higher a receives this through prepend.
   /// </summary>
   public override _eBaseNode<X> _oPlusPlus(_eBaseNode<X> a) {
     _eBranchNode<X> result;
     if (a.level() == level()) {
       result = merge((_eBranchNode<X>) a);
     } else {
       if (a.level() < level()) {
         _eBaseNode<X> rl = branch.last()._oPlusPlus(a);
         if (_eSystem._oPred(level()) == rl.level()) {
           _eBranchNode<X> newret = (_eBranchNode<X>) this.Clone();
           _eVector<_eBaseNode<X>> newnewret = (_eVector<_eBaseNode<X>>) newret.branch.Clone();
           newret.branch = newnewret;
           // The last slot takes the join of the old last child with a.
           newnewret._oaIndex(_eSystem._oPred(newret.branch._oHash()),
             newret.branch._oIndex(_eSystem._oPred(newret.branch._oHash()))._oPlusPlus(a));
           newret.len = newret.len + a.length();
           result = newret;
         } else {
           if (rl.level() == level()) {
             _eBranchNode<X> newret = (_eBranchNode<X>) this.Clone();
             _eVector<_eBaseNode<X>> oldbranch = newret.branch;
             _eVector<_eBaseNode<X>> newnewret = (_eVector<_eBaseNode<X>>) newret.branch.Clone();
             newret.branch = newnewret;
             newnewret.delete(_eSystem._oPred(oldbranch._oHash()), 1);
             // The old last child's length leaves len because rl already holds its elements.
             newret.len = newret.len - branch.last().length();
             result = newret.merge((_eBranchNode<X>) rl);
           } else {
             throw new _xNoChoice("Btree.pd:554,33");
           }
         }
       } else {
         if (level() < a.level()) {
           result = ((_eBranchNode<X>) a).prepend(this);
         } else {
           throw new _xNoChoice("Btree.pd:557,22");
         }
       }
     }
     return result;
   }

   /// <summary>
   /// Merges two branches of the same level. If the combined child count is below the limit, a's
   /// children are appended to a copy of this one. Otherwise both become the two children of a new,
   /// taller branch. Example: 10 + 5 children give one branch of 15, while 8 + 8 give a new parent.
   /// </summary>
   public _eBranchNode<X> merge(_eBranchNode<X> a) {
     if (branch._oHash() + a.branch._oHash() < _jBtree._emaxBranchSize) {
       _eBranchNode<X> result = (_eBranchNode<X>) this.Clone();
       _eVector<_eBaseNode<X>> oldbranch = result.branch;
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) result.branch.Clone();
       result.branch = new_this;
       new_this.insertSlice(a.branch.getSection(), oldbranch._oHash(), 0, a.branch._oHash());
       result.len = result.len + a.length();
       return result;
     } else {
       if (_jBtree._emaxBranchSize <= branch._oHash() + a.branch._oHash()) {
         return new _eBranchNode<X>(this, a);
       } else {
         throw new _xNoChoice("Btree.pd:572,34");
       }
     }
   }

   /// <summary>
   /// Search over positions a up to, but not including, b. It starts in the child holding a and
   /// asks each child about the part of the range that lies inside it. On a miss it moves to the
   /// next child from local position 0. It returns the absolute position, or b on a miss.
   /// </summary>
   public override int matchFirst(int a, int b, X x) {
     int result = b;
     _eMultiple_2<int, int> start = insertpoint(a);
     int child = start._v0;
     // offset is the absolute index of the current child's first element.
     int offset = a - start._v1;
     int from = start._v1;
     while (b == result && offset < b) {
       int childlen = branch._oIndex(child).length();
       // to bounds the search at the child's end or at the range end, in the child's own
       // positions.
       int to = RtsGlobals._rmin<int>(childlen, b - offset);
       int found = branch._oIndex(child).matchFirst(from, to, x);
       // A child signals a miss by returning to itself.
       if (to == found) {
         offset = offset + childlen;
         child += 1;
         from = 0;
       } else {
         result = offset + found;
       }
     }
     return result;
   }

   /// <summary>
   /// In-place one-element append. An empty branch gets a fresh tree from _emakeTree as its only
   /// child. Otherwise the last child takes the element, and any overflow becomes a new child while
   /// there is room, or is handed up inside a new branch.
   /// </summary>
   public override void sAppend(X appendee, out _eBaseNode<X> returnParam) {
     if (branch._oHash() == 0) {
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this;
       new_this.add(_jBtree._emakeTree<X>(appendee, _eSystem._oPred(lev)));
       len = 1;
       returnParam = null;
       return;
     }
     _eBaseNode<X> overflow;
     _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
     branch = new_this1;
     new_this1._sm_last().sAppend(appendee, out overflow);
     if (overflow == null) {
       returnParam = null;
       len = len + 1;
       return;
     } else {
       if (branch._oHash() < _jBtree._emaxBranchSize) {
         _eVector<_eBaseNode<X>> new_this2 = (_eVector<_eBaseNode<X>>) (branch.Clone());
         branch = new_this2;
         new_this2.add(overflow);
         returnParam = null;
         len = len + 1;
         return;
       } else {
         if (branch._oHash() == _jBtree._emaxBranchSize) {
           returnParam = new _eBranchNode<X>(overflow);
           return;
         } else {
           throw new _xNoChoice("Btree.pd:648,22");
         }
       }
     }
   }

   /// <summary>
   /// In-place insert. index == len is an append. Otherwise insertpoint picks the child. On a
   /// boundary past the first child, the item is appended to the previous child. Example: with
   /// lengths 32, 32, index 32 maps to (1, 0), so child 0 gets an sAppend.
   /// </summary>
   public override void insert(int index, X item, out _eBaseNode<X> returnMember) {
     if (len == index) {
       sAppend(item, out returnMember);
       return;
     }
     _eMultiple_2<int, int> point = insertpoint(index);
     _eBaseNode<X> overflow;
     int child, oldlen;
     if (point._v1 == 0 && point._v0 != 0) {
       child = _eSystem._oPred(point._v0);
       oldlen = branch._oIndex(child).length();
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this;
       new_this._osIndex(child).sAppend(item, out overflow);
     } else {
       child = point._v0;
       oldlen = branch._oIndex(child).length();
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this;
       new_this._osIndex(child).insert(point._v1, item, out overflow);
     }
     // len follows the child's own growth. An overflow node is counted separately when it is added
     // below.
     len = len + branch._oIndex(child).length() - oldlen;
     if (overflow == null) {
       returnMember = null;
       return;
     }
     // A full branch with the overflowing child last hands the overflow up. With the child
     // elsewhere, the last child is handed up instead, and the overflow is inserted right after
     // the child.
     if (branch._oHash() < _jBtree._emaxBranchSize) {
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       new_this1.insert(_eSystem._oSucc(child), overflow);
       len = len + overflow.length();
       returnMember = null;
       return;
     } else {
       if (branch._oHash() == _jBtree._emaxBranchSize) {
         if (_eSystem._oPred(branch._oHash()) == child) {
           returnMember = new _eBranchNode<X>(overflow);
           return;
         } else {
           if (child < _eSystem._oPred(branch._oHash())) {
             returnMember = new _eBranchNode<X>(branch.last());
             // len gains the overflow's elements and loses those of the last child being handed
             // up.
             len = len + overflow.length() - branch.last().length();
             _eVector<_eBaseNode<X>> oldbranch = branch;
             _eVector<_eBaseNode<X>> new_this2 = (_eVector<_eBaseNode<X>>) (branch.Clone());
             branch = new_this2;
             new_this2.delete(_eSystem._oPred(oldbranch._oHash()), 1);
             _eVector<_eBaseNode<X>> new_this3 = (_eVector<_eBaseNode<X>>) (branch.Clone());
             branch = new_this3;
             new_this3.insert(_eSystem._oSucc(child), overflow);
             return;
           } else {
             throw new _xNoChoice("Btree.pd:708,32");
           }
         }
       } else {
         throw new _xNoChoice("Btree.pd:704,26");
       }
     }
   }

   /// <summary>
   /// Removes the whole children before the one holding index, then drops the offset count from the
   /// new first child. Example: with lengths 32, 32, 10, index 40 removes child 0, drops 8 from the
   /// next child, and len goes from 74 to 34.
   /// </summary>
   public override void doDrop(int index) {
     _eMultiple_2<int, int> point = insertpoint(index);
     _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
     branch = new_this;
     new_this.delete(0, point._v0);
     if (point._v1 != 0) {
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       new_this1._osIndex(0).doDrop(point._v1);
     }
     len = len - index;
   }

   /// <summary>
   /// Keeps the first index elements. On a child boundary, it removes that child and all after it.
   /// Otherwise it trims that child with doTake and removes the children after it. len becomes
   /// index.
   /// </summary>
   public override void doTake(int index) {
     _eMultiple_2<int, int> point = insertpoint(index);
     if (point._v1 == 0) {
       _eVector<_eBaseNode<X>> oldbranch = branch;
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this;
       new_this.delete(point._v0, oldbranch._oHash() - point._v0);
     } else {
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       new_this1._osIndex(point._v0).doTake(point._v1);
       _eVector<_eBaseNode<X>> oldbranch = branch;
       _eVector<_eBaseNode<X>> new_this2 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this2;
       new_this2.delete(_eSystem._oSucc(point._v0), oldbranch._oHash() - _eSystem._oSucc(point._v0));
     }
     len = index;
   }

   /// <summary>
   /// Deletes dellen elements from index, and returns at once for 0. When both ends lie in one
   /// child, that child deletes internally. Otherwise the partial start child is trimmed by doTake,
   /// the children in between are removed, and the end child loses its leading part by doDrop.
   /// Example: with lengths 32, 32, 10, delete(20, 30) gives ends (0, 20) and (1, 18), so child 0
   /// keeps 20 and child 1 drops 18, leaving len 44.
   /// </summary>
   public override void delete(int index, int dellen) {
     if (dellen == 0) {
       return;
     }
     _eMultiple_2<int, int> pullpoint = insertpoint(index);
     _eMultiple_2<int, int> arg = insertpoint(index + dellen);
     if (pullpoint._v0 == arg._v0) {
       _eVector<_eBaseNode<X>> new_this = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this;
       new_this._osIndex(pullpoint._v0).delete(pullpoint._v1, dellen);
     } else {
         if (pullpoint._v1 == 0) {
           _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
           branch = new_this1;
           new_this1.delete(pullpoint._v0, arg._v0 - pullpoint._v0);
         } else {
           _eVector<_eBaseNode<X>> new_this3 = (_eVector<_eBaseNode<X>>) (branch.Clone());
           branch = new_this3;
           new_this3._osIndex(pullpoint._v0).doTake(pullpoint._v1);
           _eVector<_eBaseNode<X>> new_this4 = (_eVector<_eBaseNode<X>>) (branch.Clone());
           branch = new_this4;
           new_this4.delete(_eSystem._oSucc(pullpoint._v0), arg._v0 - _eSystem._oSucc(pullpoint._v0));
         }
         if (arg._v1 != 0) {
           _eVector<_eBaseNode<X>> new_this5 = (_eVector<_eBaseNode<X>>) (branch.Clone());
           branch = new_this5;
           // The end child now sits at the start child's slot if that child was removed whole,
           // otherwise right after it.
           new_this5._osIndex(pullpoint._v1 == 0 ? pullpoint._v0 : _eSystem._oSucc(pullpoint._v0)).doDrop(arg._v1);
         }
       }
     len = len - dellen;
   }

   // Index access to the things ...
   public override X _oIndex(int index) {
     // Level 1 reads the leaf directly. Higher levels use insertpoint twice to step two levels
     // down, then call the grandchild's _oIndex, which keeps descending.
     _eMultiple_2<int, int> r = insertpoint(index);
     if (1 == lev) {
       return ((_eLeafNode<X>) branch._oIndex(r._v0)).
         _oIndex(r._v1);
     } else {
       _eMultiple_2<int, int> arg1 = ((_eBranchNode<X>) branch
         ._oIndex(r._v0)).insertpoint(r._v1);
       return ((_eBranchNode<X>) branch._oIndex(r._v0)).branch.
         _oIndex(arg1._v0)._oIndex(arg1._v1);
     }
   }

   /// <summary>
   /// Follows the same path as _oIndex, but puts clones of this branch's vector and the child's
   /// vector in place before reaching the grandchild through _osIndex.
   /// </summary>
   public override X _osIndex(int index) {
     _eMultiple_2<int, int> r = insertpoint(index);
     _eVector<_eBaseNode<X>> new_self;
     if (1 == lev) {
       new_self = (_eVector<_eBaseNode<X>>)branch.Clone();
       branch = new_self;
       return ((_eLeafNode<X>) new_self._osIndex(r._v0))._osIndex(r._v1);
     } else {
       _eMultiple_2<int, int> arg1 = ((_eBranchNode<X>) branch
         ._oIndex(r._v0)).insertpoint(r._v1);
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       _eVector<_eBaseNode<X>> childBranch = (_eVector<_eBaseNode<X>>) (((
         _eBranchNode<X>) branch._oIndex(r._v0)).branch.Clone());
       ((_eBranchNode<X>) new_this1._osIndex(r._v0)).branch =
         childBranch;
       return childBranch._osIndex(arg1._v0)._osIndex(arg1._v1);
     }
   }

   /// <summary>
   /// Writes _lExpr at index through the same two-level path, cloning each branch vector on the way
   /// down before the write.
   /// </summary>
   public override void _oaIndex(int index, X _lExpr) {
     _eMultiple_2<int, int> r = insertpoint(index);
     if (1 == lev) {
       _eVector<_eBaseNode<X>> new_self = (_eVector<_eBaseNode<X>>)branch.Clone();
       branch = new_self;
       ((_eLeafNode<X>)new_self._osIndex(r._v0))._oaIndex(r._v1, _lExpr);
     } else {
       _eMultiple_2<int, int> arg1 = ((_eBranchNode<X>) branch
         ._oIndex(r._v0)).insertpoint(r._v1);
       _eVector<_eBaseNode<X>> new_this1 = (_eVector<_eBaseNode<X>>) (branch.Clone());
       branch = new_this1;
       _eVector<_eBaseNode<X>> childBranch = (_eVector<_eBaseNode<X>>) (((
         _eBranchNode<X>) branch._oIndex(r._v0)).branch.Clone());
       ((_eBranchNode<X>) new_this1._osIndex(r._v0)).branch =
         childBranch;
       childBranch._osIndex(arg1._v0)._oaIndex(arg1._v1, _lExpr);
     }
   }

   /// <summary>
   /// Swaps through reads and writes. Both values are read, passed to _lswap by reference, and tt
   /// is then written at a and zz at b.
   /// </summary>
   public override void swapelem(int a, int b) {
     X tt = _oIndex(a), zz = _oIndex(b);
     _eSystem._lswap<X>(ref tt, ref zz);
     _oaIndex(a, tt);
     _oaIndex (b, zz);
   }

   /// <summary>
   /// A single child replaces its parent, normalised in turn, and no children give an empty leaf.
   /// Otherwise the branch is kept.
   /// </summary>
   public override _eBaseNode<X> normalise() {
     return 1 >= branch._oHash() ? (0 == branch._oHash() ?
                    (_eBaseNode<X>) new _eLeafNode<X>() : branch.head().normalise()) : this;
   }

   // Constructors

   public _eBranchNode(_eBaseNode<X> first) {
     // One-child branch: len and level come from first.
     branch = new _eVector<_eBaseNode<X>>(_jBtree._emaxBranchSize, first);
     len = first.length();
     lev = _eSystem._oSucc(first.level());
   }

   /// <summary>
   /// Two-child branch, taking its level from first alone.
   /// </summary>
   public _eBranchNode(_eBaseNode<X> first, _eBaseNode<X> last) {
     branch = new _eVector<_eBaseNode<X>>(_jBtree._emaxBranchSize, first);
     _eVector<_eBaseNode<X>> w = (_eVector<_eBaseNode<X>>) branch.Clone();
     branch = w;
     w.add(last);
     len = first.length() + last.length();
     lev = _eSystem._oSucc(first.level());
   }
  
   public static _eBranchNode<X> build(_eSection<X> sec) {
        return buildFromSection(sec);
      }

    /// <summary>
    /// Compares level and the children vectors; len is not compared.
    /// </summary>
    public bool _lEqual(_eBranchNode<X> _vArg_333_9) {
     if (this == _vArg_333_9) return true;
     return _vArg_333_9.lev == this.lev
            &&
            _vArg_333_9.branch._lEqual(this.branch);
   }

   public override bool Equals(Object _lArg) {
     return (_lArg == this)
            ||
            (_lArg != null
             && _lArg.GetType() == typeof(_eBranchNode<X>)
             && this._lEqual((_eBranchNode<X>) _lArg));
   }
  }
}
