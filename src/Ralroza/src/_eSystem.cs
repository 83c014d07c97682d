/*
 * Holds the runtime-check flags and nesting counters that generated code reads, plus helpers it
 * calls for values of any class. These cover conversion between C# strings and _eSeq<char>,
 * three-way ranking, equality, cloning and small integer operations. Values that are _eAny use
 * their own toString, _oRank and Clone, while other values fall back to ToString, IComparable and
 * a plain copy.
 */
using System;
using System.Text;

namespace Ralroza {
  /** The runtime support that generated code calls: runtime check flags,
      conversions, ranking, equality and cloning of values of any class. */
  public static class _eSystem {
    #region runtime checks
    // Set by Environment.setRuntimeOption(s) and setRuntimeOptionState
    public static bool enablePre, enablePost, enableLoopInvariant, enableLoopDecrease,
      enableSpecDecrease, enableImpDecrease, enableEmbeddedAssert, enablePostAssert,
      enableLastChoice, enableClassInvariantItem, enableConstraint;

    /// <summary>
    /// These are static, so they are shared by all code in the process; no method of this class
    /// changes them.
    /// </summary>
    public static int currentCheckNesting, maxCheckNesting;

    public static void trace(string name) {
      System.Diagnostics.Trace.WriteLine(name, "Ralroza");
    }
    #endregion runtime checks

    #region strings
    public static _eSeq<char> _lString(string s) {
      _eSeq<char> result = new _eSeq<char>();
      foreach (char c in s)
        result._iz_append(c);
      return result;
    }

    public static string _lCsharpstring(_eSeq<char> s) {
      StringBuilder sb = new StringBuilder(s._oHash());
      // _oHash gives the length, and the builder is sized to it up front.
      for (int i = 0; i != s._oHash(); ++i)
        sb.Append(s._oIndex(i));
      return sb.ToString();
    }

    public static _eSeq<char> _ltoString(object x) {
      _eAny a = x as _eAny;
      // A null x is not an _eAny and reaches x.ToString(), which throws.
      return a != null ? a.toString() : _lString(x.ToString());
    }

    public static int _ldigit(char c) {
      // Gives the digit's value, so '7' gives 7; characters that aren't digits give values outside
      // 0–9.
      return c - '0';
    }

    public static int _lstringToNat(_eSeq<char> s) {
      return RtsGlobals.toNat(s);
    }
    #endregion strings

    #region ranking and equality
    public static _eRank _oRank<X>(X a, X b) {
      // Null ranks the same as null and below any value that is not null.
      if (a == null)
        return b == null ? _eRank.same : _eRank.below;
      if (b == null)
        return _eRank.above;
      _eAny any = a as _eAny;
      if (any != null)
        return any._oRank(b);
      // A value that is not an _eAny must implement IComparable, or this cast throws.
      return IntToRank(((IComparable)a).CompareTo(b));
    }

    public static int RankToInt(_eRank r) {
      return r == _eRank.below ? -1 : (r == _eRank.same ? 0 : 1);
    }

    private static _eRank IntToRank(int i) {
      return i < 0 ? _eRank.below : (i == 0 ? _eRank.same : _eRank.above);
    }

    // One class ranks the same as itself; two classes rank in a fixed order
    public static _eRank classRank(Type a, Type b) {
      if (a == b)
        return _eRank.same;
      // Ordinal comparison of assembly-qualified names gives the same order on every run, so
      // System.Int32 ranks below System.String.
      return IntToRank(string.CompareOrdinal(a.AssemblyQualifiedName, b.AssemblyQualifiedName));
    }

    public static bool GenericEquals<X>(X a, X b) {
      if (a == null)
        return b == null;
      return a.Equals(b);
    }
    #endregion ranking and equality

    #region cloning
    public static X GenericClone<X>(X a) {
      _eAny any = a as _eAny;
      // Values that are not _eAny, such as ints and chars, come back unchanged.
      return any != null ? (X)any.Clone() : a;
    }

    // Replaces a shared element by its own clone, so that a change made through
    // the element returned never shows in another collection that shared it
    public static X GenericUnshare<X>(ref X a) {
      a = GenericClone(a);
      return a;
    }

    public static void _lswap<X>(ref X a, ref X b) {
      X temp = a;
      a = b;
      b = temp;
    }
    #endregion cloning

    #region numbers
    public static int _oSucc(int a) { return a + 1; }
    public static int _oPred(int a) { return a - 1; }
    public static int _oDiv(int a, int b) { return a / b; }

    public static _eSeq<int> _oRange(int a, int b) {
      _eSeq<int> result = new _eSeq<int>();
      // Both ends are included, so _oRange(2, 4) gives 2, 3, 4; an a greater than b gives an empty
      // sequence.
      for (int i = a; i <= b; ++i)
        result._iz_append(i);
      return result;
    }

    // The integer natural logarithm
    public static int _lintln(int a) {
      // The cast truncates toward zero, so _lintln(10) is 2, from ln 10 ≈ 2.30.
      return (int)Math.Log(a);
    }

    public static int _oPlus(byte b) { return b; }
    public static int _oPlus(char c) { return c; }
    public static byte _lNatToByte(int n) { return (byte)n; }
    public static byte byteAnd(byte a, byte b) { return (byte)(a & b); }
    public static int intAnd(int a, int b) { return a & b; }
    public static int intOr(int a, int b) { return a | b; }
    /// <summary>
    /// C# uses only the low five bits of n, so intShl(1, 33) is 2.
    /// </summary>
    public static int intShl(int a, int n) { return a << n; }
    public static int intShr(int a, int n) { return a >> n; }
    #endregion numbers
  }
}
