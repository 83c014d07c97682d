/*
 * Two vectors are equal when they hold the same number of filled slots and each of those pairs of
 * elements is equal under GenericEquals.
 */
namespace Ralroza {
  sealed public partial class _eVector< X > {
    public bool _lEqual(_eVector< X > _vArg_1_1) {
      if ((object)this == (object)_vArg_1_1)
        return true;
      if (_vArg_1_1.filled != filled)
        return false;
      for (int i = 0; i < filled; i++)
        if (!_eSystem.GenericEquals< X >(_vArg_1_1.storage[i], storage[i]))
          return false;
      return true;
    }
  }
}
