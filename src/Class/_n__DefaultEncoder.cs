/*
 * Encodes each char as a single byte equal to its code when below 256, with no preamble; 'ÿ' (255)
 * gives 0xFF, while '€' (U+20AC) gives '?' (63).
 */
namespace Ralroza
{
  // sealed beacuse this class is present at the equivalence level
  public sealed class _n__DefaultEncoder : CharEncoder
  {
    public override _eSeq<byte> encode(char c)
    {
      return new _eSeq<byte>((byte)(((c < 256) ? c : '?')));
    }
    public override _eSeq<byte> preamble()
    {
      return new _eSeq<byte>();
    }
    public bool _lEqual(_n__DefaultEncoder _vArg_54_12)
    {
      // Holds no state, so all instances are equal.
      return !(((object)this != (object)_vArg_54_12)) || true;
    }
    public override bool Equals(object _lArg)
    {
      return ((_lArg == (object)this) || ((_lArg != null) && (_lArg.GetType() == typeof(_n__DefaultEncoder)) && _lEqual((_n__DefaultEncoder)_lArg)));
    }
  }
}
