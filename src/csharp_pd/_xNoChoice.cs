/*
 * Exception thrown when every guard of a choice is false.
 */
namespace Ralroza {
using System;

public class _xNoChoice : _xExceptionBase {

    protected override String exceptionName() {
      return "All guards false";
    }

  public _xNoChoice(String arg)
   : base(arg)
  { 
  }
}

}
