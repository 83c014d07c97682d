/*
 * Exception that names itself an assertion failure and passes its message to _xExceptionBase.
 */
namespace Ralroza {
using System;

public class _xEmbeddedAssert : _xExceptionBase {
    protected override String exceptionName() {
      return "Assertion failure";
    }

  public _xEmbeddedAssert(String arg)
   : base(arg)
  { 
  }
}

}
