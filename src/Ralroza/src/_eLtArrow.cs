/*
 * Declares an empty sealed class that holds no data at all.
 */
namespace Ralroza {
  public sealed class _eLtArrow {
    #region building
    public _eLtArrow() {}
    #endregion building
  }
}
