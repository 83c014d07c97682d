/*
 * Exception reported as a postcondition failure with the given message.
 */
using Ralroza;

namespace Ralroza
{
   public class _xPost : _xExceptionBase
   {
    protected override string exceptionName() { return "Postcondition failure"; }
    public _xPost(string arg): base(arg){}
   }
}
