/*
 * Exception type whose exceptionName override reports "Post assertion failure"; the message goes
 * to the base class.
 */
namespace Ralroza {
    public
    class _xPostAssert : _xExceptionBase {
        protected override
        string exceptionName() {
            return "Post assertion failure";
        }

        public _xPostAssert(string arg) : base(arg) { ;
        }
    } // _xPostAssert
} // Ralroza
