/*
 * Carries the kind and the message text of a failed store or load. Two errors are equal when their
 * kinds match and their messages compare equal.
 */
namespace Ralroza {
  /** What _eStorable._lLoadObject returns, and _lStoreObject hands out, when storing fails. */
  public sealed class SerialError : _eAny {
    #region state
    public SerialErrorType type;
    public _eSeq<char> message;
    #endregion state

    #region building
    public SerialError(SerialErrorType _vtype, _eSeq<char> _vmessage) {
      type = _vtype;
      message = _vmessage;
    }
    #endregion building

    #region equality
    public bool _lEqual(SerialError _vArg_1_1) {
      // The messages are compared through _eSeq<char>._lEqual, character sequence against
      // character sequence.
      return (object)this == (object)_vArg_1_1 || (_vArg_1_1.type == type && _vArg_1_1.message._lEqual(message));
    }

    public override bool Equals(System.Object _lArg) {
      // Null or an object of any other type gives false without calling _lEqual.
      return (System.Object)_lArg == (System.Object)this || (_lArg != null && _lArg.GetType() == typeof(SerialError) && _lEqual((SerialError)_lArg));
    }
    #endregion equality
  }
}
