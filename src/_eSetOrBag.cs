/*
 * Shared base for sets and bags whose members node is kept in comparator order. Lookups
 * binary-search for the run of entries matching a value and then scan that run for an exact match.
 * min, max and the two permutations read members directly by position.
 */
namespace Ralroza {
    using System;
    [Serializable]
    public class _eSetOrBag<X> : _eUnorderedCollection<X> where X : IComparable {
        /// <summary>
        /// Returns the index of the first exact match and the end of the binSearch range. The two
        /// values are equal when x is absent, which is the test that _ovIn and the bag's remove
        /// methods rely on.
        /// </summary>
        protected
        _eMultiple_2<int, int> matchFirst(X x) {
            _eMultiple_2<int, int> temp = binSearch(x, new _n1_SimpleComparator<X>()); //pick any comparator.
            return new _eMultiple_2<int, int>(members.matchFirst(temp._v0, temp._v1, x), temp._v1);
        } // matchFirst(X)
        /// <summary>
        /// max is the last stored element and min the first, following the comparator order of
        /// members.
        /// </summary>
        public
        X max() {
            return members._oIndex(_eSystem._oPred(members._oHash()));
        }
        public
        X min() {
            return members._oIndex(0);
        }

        public _eSeq<X> permndec() {
            return new _eSeq<X>(members);
        }

        /// <summary>
        /// permninc is members reversed, while permndec keeps the stored order.
        /// </summary>
        public _eSeq<X> permninc() {
            return new _eSeq<X>(reversedMembers());
        }

        public bool _ovIn(X other) {
            _eMultiple_2<int, int> temp = matchFirst(other);
            return (temp._v1 != temp._v0);
        }
        public X _oIndex(int index) {
            return members._oIndex(index);
        }
        public _eSetOrBag() {
        }

        public _eSetOrBag(X x) : base(x) {
        }

        public bool _lEqual(_eSetOrBag<X> _vArg_382_11) {
            if (this == _vArg_382_11) {
                return true;
            }

            if (!base._lEqual(_vArg_382_11)) {
                return false;
            }

            return true;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_eSetOrBag<X>) &&
               _lEqual(((_eSetOrBag<X>)_lArg)));
        }

        public _eSetOrBag(_eBaseNode<X> x) : base(x) {
        }
    } // _eSetOrBag
} // Ralroza
