/*
 * Checks the value semantics of runtime types: equality, string form and three-way rank for
 * tuples, wrappers, times, enums, file and OS records and type descriptors. It also checks the
 * global sequence helpers and loop-variant checking. Ranks are decided member by member, so each
 * case pairs operands where the first differing member settles the result, even when later members
 * point the other way.
 */
using System;
using Ralroza;
using Xunit;
using static Support;

public class ValueTests {
  /// <summary>
  /// lightGreen carries a PerfectName so the tests can tell the identifier apart from the display
  /// name.
  /// </summary>
  enum Colour { red, [PerfectName("light green")] lightGreen }

  [Fact]
  public void TuplesCompareByMembersInOrder() {
    _ePair<int, _eSeq<char>> p = new _ePair<int, _eSeq<char>>(1, Str("a"));
    Assert.Equal("(1,seq{a})", Cs(p));
    Assert.True(p.Equals(new _ePair<int, _eSeq<char>>(1, Str("a"))));
    Assert.False(p.Equals(new _ePair<int, _eSeq<char>>(1, Str("b"))));
    // The first members tie at 1, so "a" against "b" decides below. In the next case 1 beats 0,
    // and "z" is never reached.
    Assert.Equal(_eRank.below, p._lRank(new _ePair<int, _eSeq<char>>(1, Str("b"))));
    Assert.Equal(_eRank.above, p._lRank(new _ePair<int, _eSeq<char>>(0, Str("z"))));
    _eTriple<int, int, int> t = new _eTriple<int, int, int>(1, 2, 3);
    Assert.Equal("(1,2,3)", Cs(t));
    Assert.True(t.Equals(new _eTriple<int, int, int>(1, 2, 3)));
    Assert.Equal(_eRank.below, t._lRank(new _eTriple<int, int, int>(1, 2, 4)));
    // Comparing (1,2,3) with (1,1,9), the second member 2 > 1 gives above before 3 and 9 are
    // compared.
    Assert.Equal(_eRank.above, t._lRank(new _eTriple<int, int, int>(1, 1, 9)));
    _eMultiple_2<int, char> m2 = new _eMultiple_2<int, char>(1, 'a');
    Assert.True(m2.Equals(new _eMultiple_2<int, char>(1, 'a')) && !m2.Equals(new _eMultiple_2<int, char>(1, 'b')));
    Assert.Equal(_eRank.below, m2._oRank(new _eMultiple_2<int, char>(2, 'a')));
    _eMultiple_3<int, int, int> m3 = new _eMultiple_3<int, int, int>(1, 2, 3);
    Assert.True(m3.Equals(new _eMultiple_3<int, int, int>(1, 2, 3)) && !m3.Equals(new _eMultiple_3<int, int, int>(1, 2, 4)));
    Assert.Equal(_eRank.above, m3._oRank(new _eMultiple_3<int, int, int>(0, 2, 3)));
  }

  [Fact]
  public void WrappersAndGuardedObjects() {
    _eWrapper<int> w = new _eWrapper<int>(5);
    Assert.True(w.Equals(new _eWrapper<int>(5)) && !w.Equals(new _eWrapper<int>(6)));
    Assert.Equal(_eRank.below, w._lRank(new _eWrapper<int>(6)));
    // Any wrapper ranks above null.
    Assert.Equal(_eRank.above, w._oRank(null));
    Assert.Equal("5", _eSystem._lCsharpstring(w._rtostring()));
    Assert.True(new _eGuardedObject<int>().Equals(new _eGuardedObject<int>()));
    Assert.True(new _eGuardedObject<int>(3).Equals(new _eGuardedObject<int>(3)));
    Assert.False(new _eGuardedObject<int>(3).Equals(new _eGuardedObject<int>(4)));
    // A guarded object holding 0 is not equal to an empty one.
    Assert.False(new _eGuardedObject<int>(0).Equals(new _eGuardedObject<int>()));
  }

  [Fact]
  public void TimeRanksFromYearDownToSeconds() {
    // The constructor takes seconds, minutes, hour, weekday, date, month, year, the reverse of the
    // printed order.
    Time t = new Time(5, 4, 3, 2, 1, 6, 2026);
    Assert.Equal("Year=2026;Month=6;Date=1;Day=2;Hour=3;Min=4;Sec=5", Cs(t));
    Assert.True(t.Equals(new Time(5, 4, 3, 2, 1, 6, 2026)));
    Assert.Equal(_eRank.below, t._lRank(new Time(6, 4, 3, 2, 1, 6, 2026)));
    // Rank starts at the year. Month 6 against 5 gives above although every smaller field is
    // larger, and 2026 against 2027 gives below.
    Assert.Equal(_eRank.above, t._lRank(new Time(59, 59, 23, 6, 30, 5, 2026)));
    Assert.Equal(_eRank.below, t._lRank(new Time(0, 0, 0, 0, 1, 1, 2027)));
  }

  [Fact]
  public void EnumsNameTheirValues() {
    // The wrapper's string is the identifier, while _ltoString uses the PerfectName text when
    // there is one and the identifier otherwise.
    Assert.Equal("lightGreen", Cs(new _eEnum<Colour>(Colour.lightGreen)));
    Assert.Equal("light green", _eSystem._lCsharpstring(_eEnum<Colour>._ltoString(Colour.lightGreen)));
    Assert.Equal("red", _eSystem._lCsharpstring(_eEnum<Colour>._ltoString(Colour.red)));
    Assert.Equal("endOfFile", Cs(new _eEnum<FileError>(FileError.endOfFile)));
    Assert.True(new _eEnum<Colour>(Colour.red).Equals(new _eEnum<Colour>(Colour.red)));
    Assert.Equal(_eRank.below, new _eEnum<Colour>(Colour.red)._oRank(new _eEnum<Colour>(Colour.lightGreen)));
    // The range from write to archive holds two values, counted with _oHash.
    Assert.Equal(2, _eEnum<FileAttribute>._oRange(FileAttribute.write, FileAttribute.archive)._oHash());
  }

  [Fact]
  public void FileAndSystemDescriptions() {
    FilePath p = new FilePath(Str("/tmp/"), Str("a.txt"));
    Assert.Equal("/tmp/a.txt", Cs(p));
    Assert.True(p.Equals(new FilePath(Str("/tmp/"), Str("a.txt"))) && !p.Equals(new FilePath(Str("/"), Str("a.txt"))));
    Time t = new Time(0, 0, 0, 0, 1, 1, 2026);
    FileStats file = new FileStats(t, t, t, new _eSet<FileAttribute>()._lAppend(FileAttribute.read, FileAttribute.hidden), 12);
    // The text opens with the size and creation time and ends with the attributes joined by
    // semicolons. A directory attribute changes the opening to "a directory".
    Assert.StartsWith("FileStats object represents a file of size 12 bytes, Created: Year=2026", Cs(file));
    Assert.EndsWith("With attributes: read;hidden", Cs(file));
    FileStats dir = new FileStats(t, t, t, new _eSet<FileAttribute>()._lAppend(FileAttribute.directory), 0);
    Assert.StartsWith("FileStats object represents a directory,", Cs(dir));
    Assert.False(file.Equals(dir));
    OsInfo os = new OsInfo(OsType.windowsNT, 10, 0, 2, 1);
    Assert.Equal("windowsNT 10.0 SP2.1", Cs(os));
    // Service-pack fields take part in equality, so the three-argument OsInfo differs from the one
    // carrying SP2.1.
    Assert.True(os.Equals(new OsInfo(OsType.windowsNT, 10, 0, 2, 1)) && !os.Equals(new OsInfo(OsType.windowsNT, 10, 0)));
  }

  [Fact]
  public void TypeTestsAndRanksAcrossClasses() {
    _eSeq<int> s = new _eSeq<int>(1);
    Assert.True(s._lWithin(typeof(_eSeq<int>)));
    Assert.False(s._lWithin(typeof(_eSeq<char>)));
    // A type info with null arguments matches on the class alone. An empty argument array does not
    // match the generic sequence.
    Assert.True(s._lWithin(new _eCsharpTypeInfo(1, typeof(_eSeq<int>), null)));
    Assert.False(s._lWithin(new _eCsharpTypeInfo(1, typeof(_eSet<int>), null)));
    Assert.False(s._lWithin(new _eCsharpTypeInfo(1, typeof(_eSeq<int>), new _eCsharpTypeInfo[0])));
    Assert.True(s._lLike(new _eSeq<int>()));
    Assert.False(s._lLike(new _eSet<int>(1)));
    _eCsharpTypeInfo a = new _eCsharpTypeInfo(0, typeof(int), null);
    _eCsharpTypeInfo seqOfInt = new _eCsharpTypeInfo(1, typeof(_eSeq<int>), new[] { a });
    Assert.True(seqOfInt.equal(new _eCsharpTypeInfo(1, typeof(_eSeq<int>), new[] { new _eCsharpTypeInfo(0, typeof(int), null) })));
    Assert.False(seqOfInt.equal(new _eCsharpTypeInfo(1, typeof(_eSeq<int>), new[] { new _eCsharpTypeInfo(0, typeof(char), null) })));
    // equal compares argument lists element by element and by length, so one extra argument breaks
    // equality.
    Assert.False(seqOfInt.equal(new _eCsharpTypeInfo(1, typeof(_eSeq<int>), new[] { a, a })));
    // Objects of different classes never rank same. Swapping the operands negates the rank, and
    // contents do not change it: set{1} and set{2} give the same result.
    _eRank across = s._oRank(new _eSet<int>(1));
    Assert.NotEqual(_eRank.same, across);
    Assert.Equal(-_eSystem.RankToInt(across), _eSystem.RankToInt(new _eSet<int>(1)._oRank(s)));
    Assert.Equal(across, s._oRank(new _eSet<int>(2)));
    Assert.Equal(_eRank.above, s._oRank(null));
    // null ranks below any object and the same as another null.
    Assert.Equal(_eRank.below, _eSystem._oRank<_eSeq<int>>(null, s));
    Assert.Equal(_eRank.same, _eSystem._oRank<_eSeq<int>>(null, null));
  }

  [Fact]
  public void GlobalHelpers() {
    _eSeq<_eSeq<int>> seqs = new _eSeq<_eSeq<int>>()._lAppend(Seq(new[] { 1, 2 }), new _eSeq<int>(), Seq(new[] { 3 }));
    Assert.Equal(new[] { 1, 2, 3 }, List(RtsGlobals.flatten(seqs)));
    // The separator goes between each pair of inner sequences, empty ones included: 1,2, then 0,
    // then nothing, then 0, then 3.
    Assert.Equal(new[] { 1, 2, 0, 0, 3 }, List(RtsGlobals.interleave(seqs, new _eSeq<int>(0))));
    // With no inner sequences there is nothing to separate, so the result is empty.
    Assert.Equal(0, RtsGlobals.interleave(new _eSeq<_eSeq<int>>(), Seq(new[] { 9 }))._oHash());
    _eSet<_eSet<int>> sets = new _eSet<_eSet<int>>()._lAppend(new _eSet<int>()._lAppend(1, 2), new _eSet<int>()._lAppend(2, 3));
    // Flattening sets drops the shared 2, while flattening bags keeps both copies.
    Assert.Equal("set{1,2,3}", Cs(RtsGlobals.flatten(sets)));
    _eBag<_eBag<int>> bags = new _eBag<_eBag<int>>()._lAppend(new _eBag<int>()._lAppend(1, 2), new _eBag<int>()._lAppend(2, 3));
    Assert.Equal("bag{1,2,2,3}", Cs(RtsGlobals.flatten(bags)));
    Assert.Equal(2, RtsGlobals._rmin(2, 5));
    Assert.Equal(5, RtsGlobals._rmax(2, 5));
    // The trailing sequence is pooled with the two leading values, so -1 is the least and 7 the
    // greatest of 2, 5, 7, -1.
    Assert.Equal(-1, RtsGlobals._rmin(2, 5, Seq(new[] { 7, -1 })));
    Assert.Equal(7, RtsGlobals._rmax(2, 5, Seq(new[] { 7, -1 })));
    Assert.Equal(4096, RtsGlobals.toNat(Str("4096")));
    // The dotted address splits into its four numbers in order.
    Assert.Equal(new[] { 192, 168, 0, 17 }, List(RtsGlobals._econvertIPstring(Str("192.168.0.17"))));
    Assert.True(FileMode.read()._ovIn(FileModeType.read) && FileMode.create()._ovIn(FileModeType.create));
    // appendText and readText each add text to their base mode.
    Assert.Equal("set{append,text}", Cs(FileMode.appendText()));
    Assert.Equal("set{read,text}", Cs(FileMode.readText()));
  }

  [Fact]
  public void LoopVariantsMustDecrease() {
    // A one-part variant passes while values fall strictly and stay non-negative. Here 5, 3 and 0
    // pass, a repeated 0 fails, and a fresh variant rejects -1.
    _eVariant v = new _eVariant(1);
    Assert.True(v.check(5) && v.check(3) && v.check(0));
    Assert.False(v.check(0));
    Assert.False(new _eVariant(1).check(-1));
    _eVariant rising = new _eVariant(1);
    // The first value 2 passes with nothing to compare against, and the rise to 3 fails.
    Assert.True(rising.check(2));
    Assert.False(rising.check(3));
    _eVariant pair = new _eVariant(2);
    // A two-part variant takes values in pairs compared left to right. (2,5) then (2,4) falls on
    // the second part, and (1,9) falls on the first part even though 9 > 4.
    Assert.True(pair.check(2) && pair.check(5) && pair.check(2) && pair.check(4));
    Assert.True(pair.check(1) && pair.check(9));
    // Repeating (1,9) is no decrease, so the combined check is false.
    Assert.False(pair.check(1) && pair.check(9));
  }
}
