/*
 * Checks the ordering operations of _eSeq against LINQ sorting on seeded random input: sorting
 * permutations, ordered inserts and merges, and the ran, ranb and dom projections. ByFirst lets
 * two pairs rank the same while differing, which shows where ties land.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralroza;
using Xunit;
using static Support;

public class OrderingTests {
  // Ranks pairs by their first member only, so that pairs can rank the same without being equal
  sealed class ByFirst : _n1_Comparator<_ePair<int, int>> {
    /// <summary>
    /// Delegates to _eSystem._oRank on x alone, so the second member never affects the result.
    /// </summary>
    public override _eRank compare(_ePair<int, int> a, _ePair<int, int> b) {
      return _eSystem._oRank(a.x, b.x);
    }
  }

  [Fact]
  public void SortsInsertsAndOrderTests() {
    Random rnd = new Random(5);
    // Values lie in 0 to 99, so the 700 of them hold many duplicates.
    List<int> xs = Enumerable.Range(0, 700).Select(_ => rnd.Next(100)).ToList();
    _eSeq<int> s = Seq(xs);
    _eSeq<int> up = s.permndec();
    _eSeq<int> down = s.permninc();
    Assert.Equal(xs.OrderBy(x => x), List(up));
    Assert.Equal(xs.OrderByDescending(x => x), List(down));
    // perm with a reverse comparator gives the same order as permninc, and s itself keeps its
    // original order.
    Assert.Equal(xs.OrderByDescending(x => x), List(s.perm(new _n1_ReverseComparator<int>())));
    Assert.Equal(xs, List(s));
    Assert.True(up.isndec() && !up.isninc());
    Assert.True(down.isninc() && !down.isndec());
    Assert.Equal(xs.Append(50).OrderBy(x => x), List(up.insertndec(50)));
    Assert.Equal(xs.Append(50).OrderByDescending(x => x), List(down.insertninc(50)));
    Assert.Equal(xs.Append(50).OrderBy(x => x), List(up.orderedInsert(50, new _n1_SimpleComparator<int>())));
  }

  [Fact]
  public void OrderedInsertGoesAfterMembersThatRankTheSame() {
    _eSeq<_ePair<int, int>> s = new _eSeq<_ePair<int, int>>()._lAppend(
      new _ePair<int, int>(1, 0), new _ePair<int, int>(2, 0), new _ePair<int, int>(2, 1), new _ePair<int, int>(3, 0));
    // (2,2) ranks the same as (2,0) and (2,1) and lands after both, so ordered insertion keeps
    // ties in arrival order.
    _eSeq<_ePair<int, int>> r = s.orderedInsert(new _ePair<int, int>(2, 2), new ByFirst());
    Assert.Equal("seq{(1,0),(2,0),(2,1),(2,2),(3,0)}", Cs(r));
    _eSeq<_ePair<int, int>> many = new _eSeq<_ePair<int, int>>();
    for (int k = 0; k < 30; k++)
      many._iz_append(new _ePair<int, int>(k, 9));
    // On ties the receiver's members come first: (1,0) from s precedes (1,9) from many.
    Assert.StartsWith("seq{(0,9),(1,0),(1,9),(2,0),(2,1),(2,9),(3,0),(3,9),(4,9)", Cs(s.orderedMerge(many, new ByFirst())));
  }

  [Fact]
  public void MergesByLinearPassAndByBinaryInsertsAgree() {
    Random rnd = new Random(9);
    // The size pairs cover two long operands and each side being much shorter than the other.
    // Every time, the result must equal one full sort.
    foreach (int[] sizes in new[] { new[] { 800, 400 }, new[] { 800, 3 }, new[] { 2, 900 } }) {
      List<int> a = Enumerable.Range(0, sizes[0]).Select(_ => rnd.Next(1000)).OrderBy(x => x).ToList();
      List<int> b = Enumerable.Range(0, sizes[1]).Select(_ => rnd.Next(1000)).OrderBy(x => x).ToList();
      List<int> all = a.Concat(b).OrderBy(x => x).ToList();
      Assert.Equal(all, List(Seq(a).mergendec(Seq(b))));
      Assert.Equal(all, List(Seq(a).orderedMerge(Seq(b), new _n1_SimpleComparator<int>())));
      // mergeninc needs both inputs in non-increasing order, so the lists are reversed before the
      // descending check.
      all.Reverse();
      a.Reverse();
      b.Reverse();
      Assert.Equal(all, List(Seq(a).mergeninc(Seq(b))));
    }
  }

  [Fact]
  public void RanRanbAndDom() {
    _eSeq<int> s = Seq(new[] { 5, 3, 5, 1, 3, 5 });
    Assert.Equal("set{1,3,5}", Cs(s.ran()));
    Assert.Equal("bag{1,3,3,5,5,5}", Cs(s.ranb()));
    // dom gives the indices 0 to 5, while ranb keeps each value with its count; unique is false
    // because values repeat.
    Assert.Equal("set{0,1,2,3,4,5}", Cs(s.dom()));
    Assert.False(s.unique());
    Assert.True(Seq(new[] { 2, 1 }).unique());
  }
}
