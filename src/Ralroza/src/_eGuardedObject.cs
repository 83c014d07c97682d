/*
 * Holds a value together with a guard flag, giving an optional value. The parameterless
 * constructor leaves the guard false with no value, and the one-argument constructor stores the
 * value and sets the guard. Equality first compares guards and compares stored values only when
 * both are guarded, so any two unguarded instances are equal.
 */
using System;

namespace Ralroza {
  public sealed class _eGuardedObject<X>: _eAny  where X : IComparable{
    #region variables
    public Boolean guard;
    public X _robject;
    #endregion variables


    #region building
    public _eGuardedObject() {
      guard = false;
    }
    
    public _eGuardedObject(X _vobject) {
      _robject = _vobject;
      guard = true;
    }
    #endregion building

    #region equality
    public bool _lEqual(_eGuardedObject<X> _vArg_8_9) {
      if ((object)this == (object)_vArg_8_9)
      {
        return true;
      }
      else
      {
        return _vArg_8_9.guard == guard && (!guard || _eSystem.GenericEquals<X>(_vArg_8_9._robject, _robject));
      }
    }
    
    public override bool Equals(System.Object _lArg) {
      return ((((System.Object)_lArg == (System.Object)this) || (((_lArg != null) && ((_lArg.GetType() == typeof(_eGuardedObject<X>))) && _lEqual((_eGuardedObject<X>)(_lArg))))));
    }
    #endregion equality
  }
}
