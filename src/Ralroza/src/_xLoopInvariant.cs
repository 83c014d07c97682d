/*
 * Exception named "Loop invariant failure" that passes its single argument unchanged to the base
 * class.
 */
using System;

namespace Ralroza {
  public class _xLoopInvariant: _xExceptionBase {
    override protected System.String exceptionName() { return "Loop invariant failure"; }

    #region building
    public _xLoopInvariant(string arg): base(arg) {}
    #endregion building
  }
}
