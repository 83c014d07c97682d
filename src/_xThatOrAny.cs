/*
 * Exception type whose exceptionName reports "No conforming element found"; the message is handed
 * to _xExceptionBase.
 */
namespace Ralroza {
    public class _xThatOrAny :  _xExceptionBase {
        protected override
        string exceptionName() {
            return "No conforming element found";
        }

        public _xThatOrAny(string arg) : base(arg) {
            ;
        }
    } // _xThatOrAny
} // Ralroza
