/*
 * Exception reported as a precondition failure with the given message.
 */
using Ralroza;

namespace Ralroza
{
  public sealed class _xPre : _xExceptionBase
  {
    protected override string exceptionName() { return "Precondition failure"; }
    public _xPre(string arg) : base(arg){}
  }
}
