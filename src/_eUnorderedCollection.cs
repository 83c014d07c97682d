/*
 * Base for unordered collections; it adds the ranking rule that the bag comparisons use.
 */
namespace Ralroza {
    using System;
    [Serializable]
    public class _eUnorderedCollection<X> : _eCollection<X> where X : IComparable {
        /// <summary>
        /// Ranks by size first: fewer elements means below, more means above, and two empty
        /// collections are the same. For equal non-zero sizes it compares the last elements, then
        /// the first, and never looks at elements in between. E.g. {1,5} against {2,5}: the sizes
        /// are equal and the last elements 5 and 5 rank same, so the result is the rank of 1
        /// against 2.
        /// </summary>
        protected
        _eRank _nz_Rank(_eBaseNode<X> otherMembers) {
            int hashme = _oHash();
            int hashother = otherMembers._oHash();
            if (hashother < hashme) {
                return _eRank.above;
            } // else
            if (hashme < hashother) {
                return _eRank.below;
            } // else
            if ((hashme == 0) && (hashother == 0)) {
                return _eRank.same;
            } // else
            _eRank tempr = _eSystem._oRank<X>(members._oIndex(_eSystem._oPred(hashme)), otherMembers._oIndex(_eSystem._oPred(hashme)));
            if (tempr != _eRank.same) {
                return tempr;
            } // else
            return _eSystem._oRank(members._oIndex(0), otherMembers._oIndex(0));
        } // _nz_Rank(_eBaseNode<X>)
    public _eUnorderedCollection() {
    }
    public _eUnorderedCollection(X x) : base(x) {
    }
	public _eUnorderedCollection(_eBaseNode<X> x) : base(x) {
	}
        public bool _lEqual(_eUnorderedCollection<X> _vArg_331_5) {
            if (this == _vArg_331_5) {
                return true;
            }
            if (!base._lEqual(_vArg_331_5)) {
                return false;
            }
            return true;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_eUnorderedCollection<X>) &&
               _lEqual(((_eUnorderedCollection<X>)_lArg)));
        }

    } // _eUnorderedCollection
} // Ralroza
