/*
 * Implements a bag (multiset) on top of _eSetOrBag. members is kept in _n1_SimpleComparator order,
 * so binSearch can find the run of entries equal to a value and _ovHash can count them. Most
 * operations clone the bag, change the copy and return it. sappend, _iz_append, _iz_remove and
 * _osPlusPlus change this bag in place instead. Difference, intersection, disjointness and sub-bag
 * tests are built from _ovIn, _ovHash and remove, and ranking falls back to _nz_Rank.
 */
namespace Ralroza {
    using System;
    [Serializable]
    public sealed class _eBag<X> : _eSetOrBag<X> where X : IComparable {
        public override _eSeq<char> toString() {

            return (_eSystem._lString("bag{"))._oPlusPlus(membersToString()).append('}');
        }

        /// <summary>
        /// Inserts x in place through insertOrdered, using the same comparator that binSearch uses,
        /// so lookups in _ovHash and matchFirst still find it.
        /// </summary>
        public void sappend(X x) {
         insertOrdered(x, new _n1_SimpleComparator<X>());

        }
        public void _iz_append(X x) {
            sappend(x);
        } // _iz_append(X)
        /// <summary>
        /// Copy-then-insert: the receiver is left unchanged and only the copy gets x.
        /// </summary>
        public
        _eBag<X> append(X x) {
            _eBag<X> returnMember = (_eBag<X>)Clone();
            returnMember.sappend(x);
            return returnMember;
        }
        /// <summary>
        /// Counts occurrences of a. binSearch narrows members to the index range [_v0, _v1) where
        /// the comparator places a, and each entry there that GenericEquals a adds one. For members
        /// {2,5,5,7} and a = 5 the range covers both 5s and the result is 2; a value that is not
        /// present gives 0.
        /// </summary>
        public
        int _ovHash(X a) {
            _eMultiple_2<int, int> range = binSearch(a, new _n1_SimpleComparator<X>());
            int count = 0;
            int i = range._v0;
            while (i != range._v1) { 
                if (_eSystem.GenericEquals(members._oIndex(i), a))
                    count++;
                i++;
            }
            return count;
        }

        /// <summary>
        /// Identical bags rank same without looking at members; otherwise ranking goes by size and
        /// end elements through _nz_Rank.
        /// </summary>
        public
        _eRank _lRank(_eBag<X> rhs) {
            if (this == rhs) {
                return _eRank.same;
            }
            return _nz_Rank(rhs.members);
        }
        /// <summary>
        /// Only bags of the same element type are ranked here; any other argument goes to the base
        /// ranking.
        /// </summary>
        public override
        _eRank
           _oRank(Object _lArg) {
            if (_lArg is _eBag<X>) {
                return _lRank((_eBag<X>)_lArg);
            } // else
            return base._oRank(_lArg);
        } // _oRank(object)
        public override
        int CompareTo(object _lArg) {
            return _eSystem.RankToInt(_oRank(_lArg));
        } // CompareTo(object)
        /// <summary>
        /// In-place union: every entry of other is merged into members through mergeMembers with
        /// the shared comparator.
        /// </summary>
        public
        void _osPlusPlus(_eBag<X> other) {
            mergeMembers(other.members, new _n1_SimpleComparator<X>(), true);
        }
        /// <summary>
        /// Same merge as _osPlusPlus but on a clone, so {1} ++ {3} gives {1,3} and neither operand
        /// changes.
        /// </summary>
        public
        _eBag<X> _oPlusPlus(_eBag<X> other) {
            _eBag<X> returnMember = (_eBag<X>)Clone();
            returnMember.mergeMembers(other.members, new _n1_SimpleComparator<X>(), true);
            return returnMember;
        }
        public
        _eBag<X> _oMinusMinus(_eBag<X> other) {
            // Bag difference: for each entry of other, one matching occurrence is removed from a
            // fresh clone, so {1,1,2} -- {1,3} gives {1,2}. Values not present are skipped by
            // _iz_remove. If either bag is empty, the receiver itself is returned, not a copy.
            int max = other._oHash();
            if ((max == 0) || (_oHash() == 0))
                return this;
            int i = 0;
            _eBag<X> pass = this;
            while (i != max) {
                pass = (_eBag<X>)pass.Clone();
                pass._iz_remove(other.members._oIndex(i));
                i++;
            }
            return pass;
        } // _oMinusMinus(_eBag<X>)
        public
        _eBag<X> _oStarStar(_eBag<X> a) {
            // Intersection by recursion on the first member. If a lacks that member, drop it and
            // continue; if a has it, keep one copy and continue with one copy removed from both
            // bags. {1,1,2} ** {1,3}: 1 is kept, then {1,2} ** {3} drops 1 and 2, so the result is
            // {1}. An empty operand ends the recursion with an empty bag.
            if (a._oHash()!=0 && _oHash()!=0) {
                if (!a._ovIn(members._oIndex(0)))
                    return (this.remove(members._oIndex(0)))._oStarStar(a);
                else
                    return new _eBag<X>(members._oIndex(0))._oPlusPlus(this.remove(members._oIndex(0))._oStarStar(a.remove(members._oIndex(0))));
            }
            return new _eBag<X>();
        }
        public
        bool
        _oHashHash(_eBag<X> other)
        {
            // Disjointness test: true when either bag is empty or when no member of this bag is in
            // other. The first shared member returns false.
            int max = _oHash();
            if (max == 0 || other._oHash() == 0)
                return true;
            int i = 0;
            while (i != max)
            {
                if (other._ovIn(members._oIndex(i)))
                    return false;
                i++;
            }
            return true;
        }
        public
        bool
        _oLessLessEq(_eBag<X> a)
        {
            // Sub-bag test: this bag may be no larger than a, and every member must occur in a at
            // least as often as here. {1,1} <<= {1,2} passes the size check but fails because 1
            // occurs twice against once.
            if (_oHash() <= a._oHash())
            {
                bool isLEQ = true;
                int max = _oHash();
                int step = 0;
                while (max != step && isLEQ == true)
                {
                    isLEQ = (_ovHash(members._oIndex(step)) <= a._ovHash(members._oIndex(step)));
                    if (isLEQ)
                        step = _eSystem._oSucc(step);
                } // while
                return isLEQ;
            }
            return false;
        }
        public
        bool
        _oLessLess(_eBag<X> a)
        {
            // Same per-member count test as <<=, but this bag must be strictly smaller, so a bag
            // is never << itself.
            if (_oHash() < a._oHash())
            {
                bool isLEQ = true;
                int max = _oHash();
                int step = 0;
                while (max != step && isLEQ == true)
                {
                    isLEQ = (_ovHash(members._oIndex(step)) <= a._ovHash(members._oIndex(step)));
                    if (isLEQ)
                        step = _eSystem._oSucc(step);
                } // while
                return isLEQ;
            }
            return false;
        }
        public
        _eSet<X> ran()
        {
            // ran() comes from a sequence over the same members node; unique is true when the bag
            // has as many entries as ran() has members.
            _eSeq<X> iterated = new _eSeq<X>(members);
            return iterated.ran();
        }
        public
        bool
        unique()
        {
            return _oHash() == ran()._oHash();
        }
        /// <summary>
        /// Removes one occurrence in place. members is replaced by a clone before delete, so the
        /// node this bag held before stays unchanged; a value that is not present leaves the bag
        /// alone.
        /// </summary>
        public void _iz_remove(X a) {
            _eMultiple_2<int, int> range = matchFirst(a);
            if (range._v1 != range._v0) {
                _eBaseNode<X> result = (_eBaseNode<X>)members.Clone();
                members = result;
                result.delete(range._v0, 1);
            }
        }
        /// <summary>
        /// Returns this same object when a is absent. Otherwise it clones both the bag and its
        /// members node, so the delete cannot reach the receiver.
        /// </summary>
        public
        _eBag<X> remove(X a)
        {
            _eMultiple_2<int, int> range = matchFirst(a);
            if (range._v1 == range._v0) { 
                return this;
            }
            
            _eBag<X> newbag = (_eBag<X>)Clone();
            _eBaseNode<X> result = (_eBaseNode<X>)newbag.members.Clone();
            newbag.members = result;
            result.delete(range._v0, 1);
            return newbag;
        }
        public
        _eBag<X> rep(int b)
        {
            // Repeats the bag b times by merging the original into a growing clone b−1 times.
            // rep(3) of {a} merges at i = 3 and i = 2, stops at 1, and gives {a,a,a}. rep(1)
            // returns the receiver itself and rep(0) returns a new empty bag.
            if (b == 0)
                return new _eBag<X>();
            _eBag<X> passer = this;
            int i= b;
            while (1!=i) {
                passer = (_eBag<X>)passer.Clone();
                passer._osPlusPlus(this);
                i--;
            }
            return passer;
        }
         
        /// <summary>
        /// Each _lAppend overload clones once and then inserts its arguments in order, leaving the
        /// receiver unchanged; the overloads take 1, 2, 3, 4, 8 or 16 values.
        /// </summary>
        public
            _eBag<X> _lAppend(X x1) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1);
            return returner;

        }

        public
            _eBag<X> _lAppend(X x1, X x2) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1); returner.sappend(x2);
            return returner;

        }

        public
            _eBag<X> _lAppend(X x1, X x2, X x3) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1); returner.sappend(x2); returner.sappend(x3);
            return returner;

        }

        public
            _eBag<X> _lAppend(X x1, X x2, X x3, X x4) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1); returner.sappend(x2); returner.sappend(x3); returner.sappend(x4);
            return returner;

        }

        public
            _eBag<X> _lAppend(X x1, X x2, X x3, X x4, X x5, X x6, X x7, X x8) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1); returner.sappend(x2); returner.sappend(x3); returner.sappend(x4); returner.sappend(x5);
            returner.sappend(x6); returner.sappend(x7); returner.sappend(x8);
            return returner;

        }

        public
            _eBag<X> _lAppend(X x1, X x2, X x3, X x4, X x5, X x6, X x7, X x8, X x9, X x10, X x11, X x12, X x13, X x14,
                X x15, X x16) {
            _eBag<X> returner = (_eBag<X>)Clone();

            returner.sappend(x1); returner.sappend(x2); returner.sappend(x3); returner.sappend(x4); returner.sappend(x5);
            returner.sappend(x6); returner.sappend(x7); returner.sappend(x8);
            returner.sappend(x9); returner.sappend(x10); returner.sappend(x11); returner.sappend(x12); returner.sappend(x13);
            returner.sappend(x14); returner.sappend(x15); returner.sappend(x16);
            return returner;

        }

        public _eBag(): base() {

        }
        public _eBag(X x) : base(x) {
        }

        public _eBag(_eBaseNode<X> x) : base(x) {
        }

        /// <summary>
        /// Equality passes through the base checks first. A shared members node is accepted at once
        /// and a different size is rejected; otherwise each member must occur equally often in both
        /// bags. {1,2,2} and {1,1,2} have the same size but differ, because 2 occurs twice against
        /// once.
        /// </summary>
        public bool _lEqual(_eBag<X> arg) {
            if (this == arg) {
                return true;
            }

            if (!base._lEqual(arg)) {
                return false;
            }

            if (_jVectors._lSameObject(members, arg.members)) {
                return true;
            }
            if (arg._oHash() != _oHash()) {
                return false;
            }
            bool isSame = true;
            int max = _oHash();
            int step = 0;
            while (max != step && isSame == true) {
                isSame = (arg._ovHash(members._oIndex(step)) == _ovHash(members._oIndex(step)));
                if (isSame)
                    step = _eSystem._oSucc(step);
            } // while
            return isSame;
        }

        /// <summary>
        /// _oLess holds only for rank below; _oLessOrEqual accepts anything except above, so it
        /// also holds for same.
        /// </summary>
        public bool _oLess(_eBag<X> _vArg_17_1)
        {
            return _oRank(_vArg_17_1) == _eRank.below;
        }

        public bool _oLessOrEqual(_eBag<X> _vArg_17_1) {
            return (!(_oRank(_vArg_17_1) == _eRank.above));
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_eBag<X>) &&
               _lEqual(((_eBag<X>)_lArg)));
        }

    } // _eBag
} // Ralroza
