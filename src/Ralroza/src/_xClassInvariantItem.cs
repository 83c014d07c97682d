/*
 * Exception named "Class invariant failure" whose message is its two arguments joined by ", ".
 */
using System;

namespace Ralroza {
  public sealed class _xClassInvariantItem: _xExceptionBase {
    override protected System.String exceptionName() { return "Class invariant failure"; }

    #region building
    public _xClassInvariantItem(string arg1, string arg2): base(arg1 + ", " + arg2) {}
    #endregion building
  }
}
