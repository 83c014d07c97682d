/*
 * Defines an exception type whose only constructor takes no message or inner exception.
 */
using System;

namespace Ralroza
{
  public class _xCannotEvaluate : Exception
  {
    public _xCannotEvaluate() {}
  }
}
