/*
 * Base for runtime exceptions whose Message joins the subclass's exceptionName() with the location
 * string given to the constructor.
 */
namespace Ralroza {

public abstract class _xExceptionBase: System.Exception {
  
  private string whereFrom;
  
  protected abstract string exceptionName();
  
  public string tostring() {
    return exceptionName()+" at "+whereFrom;
  }
  
  public override string Message {
    get { return tostring(); }
  }
  
  public _xExceptionBase(string arg) {
    this.whereFrom = arg;
  }
}

}
