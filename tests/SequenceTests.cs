/*
 * Checks _eSeq against plain lists: appending and indexing, copies that keep changes to
 * themselves, slicing and editing, searching, ranking and equality. Pure operations return new
 * sequences, while the _iz_ methods and index assignment change the receiver. The last test chains
 * seeded random edits on long sequences and, after each edit, checks both the result and the
 * unchanged source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralroza;
using Xunit;
using static Support;

public class SequenceTests {
  [Fact]
  public void TwoThousandAppendedElementsReadBackByIndex() {
    _eSeq<int> s = new _eSeq<int>();
    for (int i = 0; i < 2000; i++)
      s._iz_append(i * 3);
    // _oHash() gives the length.
    Assert.Equal(2000, s._oHash());
    for (int i = 0; i < 2000; i++)
      Assert.Equal(i * 3, s._oIndex(i));
  }

  [Fact]
  public void ChangesMadeThroughACopyNeverShowInTheOriginal() {
    _eSeq<int> s = Seq(Enumerable.Range(0, 1200));
    // Assigning through _oaIndex on the clone must not change s, which still reads 0 to 1199.
    _eSeq<int> updated = (_eSeq<int>)s.Clone();
    updated._oaIndex(700, -1);
    Assert.Equal(-1, updated._oIndex(700));
    Assert.Equal(Enumerable.Range(0, 1200), List(s));
    _eSeq<_eSeq<int>> outer = new _eSeq<_eSeq<int>>()._lAppend(Seq(new[] { 1 }), Seq(new[] { 2 }));
    _eSeq<_eSeq<int>> copy = (_eSeq<_eSeq<int>>)outer.Clone();
    // _osIndex reaches the nested sequence to change it in place. The change stays in copy, so
    // outer's nested sequence must still hold only 2.
    copy._osIndex(1)._iz_append(3);
    Assert.Equal(new[] { 2, 3 }, List(copy._oIndex(1)));
    Assert.Equal(new[] { 2 }, List(outer._oIndex(1)));
  }

  [Fact]
  public void TakeDropSliceConcatenateAndReverse() {
    _eSeq<int> s = Seq(Enumerable.Range(0, 100));
    Assert.Equal(Enumerable.Range(0, 40), List(s.take(40)));
    Assert.Equal(Enumerable.Range(40, 60), List(s.drop(40)));
    // The second argument of slice is a length, so slice(30, 35) gives 30 to 64. Likewise
    // remove(10, 10) drops ten elements starting at index 10.
    Assert.Equal(Enumerable.Range(30, 35), List(s.slice(30, 35)));
    Assert.Equal(Enumerable.Range(0, 100).Concat(Enumerable.Range(0, 100)), List(s._oPlusPlus(s)));
    Assert.Equal(Enumerable.Range(0, 100).Reverse(), List(s.rev()));
    Assert.Equal(Enumerable.Range(0, 10).Concat(Enumerable.Range(20, 80)), List(s.remove(10, 10)));
    // insert places the new elements before the given index.
    Assert.Equal(new[] { 0, 1, 7, 8, 2 }, List(Seq(new[] { 0, 1, 2 }).insert(2, Seq(new[] { 7, 8 }))));
    Assert.Equal(99, s.last());
    // tail drops the first element and front drops the last, leaving 1 to 98.
    Assert.Equal(Enumerable.Range(1, 98), List(s.tail().front()));
    _eSeq<int> d = Seq(Enumerable.Range(0, 100));
    // In place, slicing leaves 10 to 59, removing five from the front leaves 15 to 59, and then -1
    // goes in front.
    d._iz_slice(10, 50);
    d._iz_remove(0, 5);
    d._iz_prepend(-1);
    Assert.Equal(new[] { -1 }.Concat(Enumerable.Range(15, 45)), List(d));
    Assert.Equal(new[] { 1, 2, 1, 2, 1, 2 }, List(Seq(new[] { 1, 2 }).rep(3)));
  }

  [Fact]
  public void SearchesFindElementsAndSubsequences() {
    _eSeq<char> s = Str("abracadabra");
    Assert.Equal(1, s.findFirst('b'));
    Assert.Equal(8, s.findLast('b'));
    Assert.Equal(-1, s.findFirst('z'));
    Assert.Equal(-1, s.findLast('z'));
    Assert.Equal(0, s.findFirst(Str("abra")));
    Assert.Equal(7, s.findLast(Str("abra")));
    Assert.Equal(-1, s.findFirst(Str("abrax")));
    // A pattern longer than the sequence is never found.
    Assert.Equal(-1, Str("ab").findLast(Str("abc")));
    Assert.True(s._ovIn('c'));
    Assert.False(s._ovIn('z'));
    Assert.True(s.begins(Str("abr")));
    Assert.False(s.begins(Str("bra")));
    Assert.True(s.ends(Str("bra")));
    Assert.False(Str("ra").ends(Str("bra")));
    // <<= asks whether the argument occurs as a contiguous run. "cad" does, at index 4, while
    // "cab" only appears with gaps (c at 4, a at 5, b at 8).
    Assert.True(s._ovLessLessEq(Str("cad")));
    Assert.False(s._ovLessLessEq(Str("cab")));
    Assert.False(s._ovLessLess(s));
    Assert.Equal(5, s._ovHash('a'));
    Assert.Equal('r', s.max());
    Assert.Equal('a', s.min());
    // A separator at the start or end produces an empty sequence at that end.
    Assert.Equal("seq{seq{},seq{b,r},seq{c},seq{d},seq{b,r},seq{}}", Cs(s.split('a')));
  }

  [Fact]
  public void RankIsElementwiseThenByLengthAndEqualityByElements() {
    Assert.Equal(_eRank.below, Str("abc")._lRank(Str("abd")));
    // "b" ranks above "abc" because the first elements decide before length. Length decides only
    // when one is a prefix of the other, as with "ab" and "abc".
    Assert.Equal(_eRank.above, Str("b")._lRank(Str("abc")));
    Assert.Equal(_eRank.below, Str("ab")._lRank(Str("abc")));
    Assert.Equal(_eRank.same, new _eSeq<char>()._lRank(new _eSeq<char>()));
    Assert.True(Str("ab")._oLess(Str("b")));
    Assert.True(Seq(Enumerable.Range(0, 600)).Equals(Seq(Enumerable.Range(0, 600))));
    // Inserting at 599 adds a 601st element, so the sequences differ.
    Assert.False(Seq(Enumerable.Range(0, 600)).Equals(Seq(Enumerable.Range(0, 600)).insert(599, 1)));
    Assert.False(Seq(new[] { 1, 2 }).Equals(Seq(new[] { 1, 2, 3 })));
  }

  [Fact]
  public void RandomEditsOfLongSequencesAgreeWithAListAndLeaveTheirSourceUnchanged() {
    Random rnd = new Random(20261210);
    for (int round = 0; round < 60; round++) {
      List<int> l = Enumerable.Range(0, rnd.Next(1000, 5000)).ToList();
      _eSeq<int> s = Seq(l);
      for (int step = 0; step < 6; step++) {
        // a lies in 0 to Count and b in 0 to Count - a, so every remove range and insert position
        // stays within the list.
        int a = rnd.Next(l.Count + 1), b = rnd.Next(l.Count - a + 1);
        _eSeq<int> r;
        List<int> expected = new List<int>(l);
        // Steps 0 and 3 always remove; the other steps pick one of five edits at random.
        switch (step % 3 == 0 ? 0 : rnd.Next(5)) {
          case 0: r = s.remove(a, b); expected.RemoveRange(a, b); break;
          case 1: r = s.take(a); expected = l.Take(a).ToList(); break;
          case 2: r = s.drop(a); expected = l.Skip(a).ToList(); break;
          case 3: r = s.insert(a, -1); expected.Insert(a, -1); break;
          default:
            _eSeq<int> t = Seq(Enumerable.Range(10000, b));
            r = t._oPlusPlus(s);
            expected = Enumerable.Range(10000, b).Concat(l).ToList();
            break;
        }
        Assert.Equal(expected, List(r));
        // The source must still match its list after the edit, and the result then becomes the
        // source for the next step.
        Assert.Equal(l, List(s));
        s = r;
        l = expected;
      }
    }
  }
}
