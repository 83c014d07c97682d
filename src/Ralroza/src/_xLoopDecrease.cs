/*
 * Exception named "Loop variant failure" that passes its one argument to the base as the message.
 */
using System;

namespace Ralroza {
  public class _xLoopDecrease: _xExceptionBase {
    override protected System.String exceptionName() { return "Loop variant failure"; }

    #region building
    public _xLoopDecrease(string arg): base(arg) {}
    #endregion building
  }
}
