/*
 * Checks _eSet, _eBag and _eMap: set and bag algebra, subset and disjointness tests, ranking,
 * counting in large collections, and maps built from key and value sequences that are then
 * updated, restricted and merged. The string comparisons rely on printed forms listing members in
 * ascending order. Operations without an _ir_ or _os prefix return new collections, and the tests
 * check that the receiver stays as it was.
 */
using System;
using System.Linq;
using Ralroza;
using Xunit;
using static Support;

public class SetBagMapTests {
  [Fact]
  public void SetOperations() {
    // The duplicate 3 is dropped.
    _eSet<int> a = new _eSet<int>()._lAppend(4, 1, 3, 2).append(3);
    _eSet<int> b = new _eSet<int>()._lAppend(3, 4, 5);
    Assert.Equal("set{1,2,3,4}", Cs(a));
    Assert.True(a._ovIn(3) && !a._ovIn(5));
    Assert.Equal("set{1,2,3,4,5}", Cs(a._oPlusPlus(b)));
    Assert.Equal("set{3,4}", Cs(a._oStarStar(b)));
    Assert.Equal("set{1,2}", Cs(a._oMinusMinus(b)));
    Assert.Equal("set{1,3,4}", Cs(a.remove(2)));
    Assert.Equal("set{1,2,3,4}", Cs(a));
    // The intersection {3,4} is both a subset and a proper subset of b. a is not a subset of b,
    // and no set is a proper subset of itself.
    Assert.True(a._oStarStar(b)._oLessLessEq(b) && a._oStarStar(b)._oLessLess(b));
    Assert.False(a._oLessLessEq(b) || b._oLessLess(b));
    // ## is true only when the two share no member.
    Assert.False(a._oHashHash(b));
    Assert.True(a._oHashHash(new _eSet<int>(9)) && a._oHashHash(new _eSet<int>()));
    Assert.True(a.Equals(new _eSet<int>()._lAppend(1, 2, 3, 4)));
    Assert.False(a.Equals(a.append(9)));
    // Repeating a set gives a bag, since members then occur more than once.
    Assert.Equal("bag{1,1,2,2}", Cs(new _eSet<int>()._lAppend(1, 2).rep(2)));
  }

  [Fact]
  public void ALargeSetKeepsOneOfEachMemberInOrder() {
    _eSet<int> s = new _eSet<int>();
    // 7919 shares no factor with 1500 = 2·2·3·5·5·5, so each block of 1500 steps hits every
    // residue once. The 3000 appends add each of 0 to 1499 twice, and the set keeps one of each.
    for (int i = 0; i < 3000; i++)
      s = s.append(i * 7919 % 1500);
    Assert.Equal(1500, s._oHash());
    for (int i = 0; i < 1500; i++)
      Assert.Equal(i, s._oIndex(i));
    _eSet<int> fewer = s.remove(700);
    Assert.False(fewer._ovIn(700));
    Assert.True(s._ovIn(700));
  }

  [Fact]
  public void SetAndBagRankBySizeThenLastThenFirstMember() {
    // A larger size ranks above. At equal size the last member decides ({1,2} is below {1,3}),
    // then the first ({2,3} is above {1,3}).
    Assert.Equal(_eRank.above, new _eSet<int>()._lAppend(1, 2, 3)._lRank(new _eSet<int>()._lAppend(7, 8)));
    Assert.Equal(_eRank.below, new _eSet<int>()._lAppend(1, 2)._lRank(new _eSet<int>()._lAppend(1, 3)));
    Assert.Equal(_eRank.above, new _eSet<int>()._lAppend(2, 3)._lRank(new _eSet<int>()._lAppend(1, 3)));
    Assert.Equal(_eRank.same, new _eSet<int>()._lRank(new _eSet<int>()));
    Assert.Equal(_eRank.below, new _eBag<int>()._lAppend(1, 1)._lRank(new _eBag<int>()._lAppend(1, 2)));
    Assert.Equal(_eRank.same, new _eBag<int>()._lRank(new _eBag<int>()));
  }

  [Fact]
  public void BagOperations() {
    _eBag<int> a = new _eBag<int>()._lAppend(2, 1, 2, 3);
    _eBag<int> b = new _eBag<int>()._lAppend(3, 2, 3);
    Assert.Equal("bag{1,2,2,3}", Cs(a));
    Assert.Equal(2, a._ovHash(2));
    Assert.Equal(0, a._ovHash(9));
    // Counts add under ++ and take the minimum under **. Under -- they subtract with a floor of
    // zero: 3 occurs once in a and twice in b, so it vanishes.
    Assert.Equal("bag{1,2,2,2,3,3,3}", Cs(a._oPlusPlus(b)));
    Assert.Equal("bag{1,2}", Cs(a._oMinusMinus(b)));
    Assert.Equal("bag{2,3}", Cs(a._oStarStar(b)));
    // remove takes out one copy of 2, not every copy.
    Assert.Equal("bag{1,2,3}", Cs(a.remove(2)));
    Assert.Equal("bag{1,2,2,3}", Cs(a));
    Assert.True(a._oLessLessEq(a._oPlusPlus(b)) && a._oLessLess(a.append(1)));
    // a is not contained in b, which has only one 2.
    Assert.False(a._oLessLessEq(b) || a._oLessLess(a));
    Assert.False(a._oHashHash(b));
    Assert.Equal("set{1,2,3}", Cs(a.ran()));
    Assert.False(a.unique());
    Assert.True(a.ran()._oHash() == 3 && new _eBag<int>()._lAppend(1, 2).unique());
    Assert.Equal("bag{1,1,2,2,2,2,3,3}", Cs(a.rep(2)));
    Assert.True(a.Equals(new _eBag<int>()._lAppend(3, 2, 2, 1)));
    Assert.False(a.Equals(new _eBag<int>()._lAppend(3, 2, 1, 1)));
  }

  [Fact]
  public void ALargeBagCountsEachMember() {
    _eBag<int> bag = new _eBag<int>();
    for (int i = 0; i < 2000; i++)
      bag._iz_append(i % 37);
    for (int v = 0; v < 37; v++)
      Assert.Equal(2000 / 37 + (v < 2000 % 37 ? 1 : 0), bag._ovHash(v));
    Assert.True(bag.permndec().isndec());
  }

  static _eMap<int, _eSeq<char>> Numbers() {
    return new _eMap<int, _eSeq<char>>(new _eSeq<int>()._lAppend(3, 1, 2), null,
      new _eSeq<_eSeq<char>>()._lAppend(Str("three"), Str("one"), Str("two")));
  }

  [Fact]
  public void MapFromTwoSequencesIsLookedUpByKey() {
    _eMap<int, _eSeq<char>> m = Numbers();
    Assert.Equal("two", _eSystem._lCsharpstring(m._oIndex(2)));
    Assert.True(m._ovIn(3) && !m._ovIn(4));
    // testIndex reports presence through guard and the value through _robject, and does not fail
    // for an absent key.
    Assert.True(m.testIndex(1).guard);
    Assert.Equal("one", _eSystem._lCsharpstring(m.testIndex(1)._robject));
    Assert.False(m.testIndex(4).guard);
    Assert.Equal("map{1->seq{o,n,e},2->seq{t,w,o},3->seq{t,h,r,e,e}}", Cs(m));
  }

  [Fact]
  public void MapUpdatesRemovalsAndProjections() {
    _eMap<int, int> m = new _eMap<int, int>(Seq(new[] { 3, 1, 2 }), null, Seq(new[] { 30, 10, 20 }));
    // _nr_append returns a new map, either adding a key or replacing its value; _ir_append on the
    // clone makes the same changes in place.
    _eMap<int, int> added = m._nr_append(4, null, 40);
    _eMap<int, int> replaced = m._nr_append(1, null, 11);
    _eMap<int, int> changed = (_eMap<int, int>)m.Clone();
    changed._ir_append(2, null, 22);
    changed._ir_append(5, null, 50);
    Assert.Equal("map{1->10,2->20,3->30,4->40}", Cs(added));
    Assert.Equal("map{1->11,2->20,3->30}", Cs(replaced));
    Assert.Equal("map{1->10,2->22,3->30,5->50}", Cs(changed));
    Assert.Equal("map{1->10,2->20,3->30}", Cs(m));
    Assert.Equal("map{1->10,3->30}", Cs(m.remove(2)));
    // Removing an absent key returns the very same map object.
    Assert.Same(m, m.remove(9));
    Assert.Equal("set{1,2,3}", Cs(m.dom()));
    Assert.Equal("set{10,20,30}", Cs(m.ran()));
    // ranb keeps repeated values, unlike ran.
    Assert.Equal("bag{1,1}", Cs(new _eMap<int, int>(Seq(new[] { 1, 2 }), null, Seq(new[] { 1, 1 })).ranb()));
    Assert.Equal("set{(1,10),(2,20),(3,30)}", Cs(m.pairs()));
    _eSet<int> oneTwo = new _eSet<int>()._lAppend(1, 2);
    Assert.Equal("map{1->10,2->20}", Cs(m._oStarStar(oneTwo)));
    Assert.Equal("map{3->30}", Cs(m._oMinusMinus(oneTwo)));
    // On duplicate keys the right operand's value wins: replaced's 11 overrides added's 10 for key
    // 1.
    Assert.Equal("map{1->11,2->20,3->30,4->40}", Cs(m._oPlusPlus(added._oPlusPlus(replaced))));
    _eMap<int, int> merged = (_eMap<int, int>)m.Clone();
    merged._osPlusPlus(added._oPlusPlus(replaced));
    Assert.Equal("map{1->11,2->20,3->30,4->40}", Cs(merged));
    Assert.Equal("map{1->10,2->20,3->30}", Cs(m));
    // added shares keys with m, so the two are not disjoint.
    Assert.True(m._oHashHash(new _eSet<int>(4)) && !m._oHashHash(added));
  }

  [Fact]
  public void MapsPastOneLeafRankAndCompareEqual() {
    // 37 shares no factor with 600, so i * 37 % 600 lists each of 0 to 599 once, in scrambled
    // order, and each key maps to itself.
    _eSeq<int> keys = Seq(Enumerable.Range(0, 600).Select(i => i * 37 % 600));
    _eMap<int, int> m = new _eMap<int, int>(keys, null, keys);
    Assert.Equal(599, m._oIndex(599));
    _eMap<int, int> m2 = m._nr_append(300, null, -1);
    Assert.Equal(-1, m2._oIndex(300));
    Assert.Equal(300, m._oIndex(300));
    // Changing one value makes the maps unequal, while the same pairs built in ascending order
    // give an equal map.
    Assert.False(m.Equals(m2));
    Assert.True(m.Equals(new _eMap<int, int>(Seq(Enumerable.Range(0, 600)), null, Seq(Enumerable.Range(0, 600)))));
    // The 600-entry map ranks above a 599-entry one. Of two 599-entry maps, the one whose last key
    // is 598 ranks below the one ending in 599.
    Assert.Equal(_eRank.above, m._lRank(m.remove(5)));
    Assert.Equal(_eRank.below, m.remove(599)._lRank(m.remove(0)));
    Assert.Equal(_eRank.same, new _eMap<int, int>()._lRank(new _eMap<int, int>()));
  }
}
