/*
 * Encodes a char as UTF-8 bytes chosen by its code value, with no preamble. Each branch puts the
 * high bits into a lead byte marked 0xC0, 0xE0 or 0xF0. Six bits go into each continuation byte
 * marked 0x80.
 */
namespace Ralroza
{
  // sealed beacuse this class is present at the equivalence level
  public sealed class _n__UTF8_Encoder : CharEncoder
  {
    public override _eSeq<byte> encode(char c)
    {
      int code = c;
      if (((code) < (128)))
      {
        return new _eSeq<byte>((byte)(code));
      }
      else
      {
        // Two bytes up to 2047: 'é' (233) gives 0xC0 | (233 >> 6) = 0xC3, then 0x80 | (233 & 0x3F)
        // = 0x80 | 41 = 0xA9.
        if (((code) < (2048)))
        {
          return new _eSeq<byte>()._lAppend((byte)((0xC0 | ((code) >> (6)))),
            (byte)((0x80 | ((code) & (0x3F)))));
        }
        else
        {
          // Three bytes up to 65535; the cast to byte keeps only the low eight bits of each
          // shifted value before byteAnd with 0x3F.
          if (((code) < (65536)))
          {
            return new _eSeq<byte>()._lAppend((byte)((0xE0 | ((code) >> (12)))),
              (byte)((0x80 | (_eSystem.byteAnd((byte)((code) >> (6)), 0x3F)))),
              (byte)((0x80 | ((code) & (0x3F)))));
          }
          else
          {
            if (((code) < (2097152)))
            {
              return new _eSeq<byte>()._lAppend((byte)((0xF0 | ((code) >> (18)))),
                (byte)((0x80 | (_eSystem.byteAnd((byte)((code) >> (12)), 0x3F)))),
                (byte)((0x80 | (_eSystem.byteAnd((byte)((code) >> (6)), 0x3F)))),
                (byte)((0x80 | ((code) & (0x3F)))));
            }
            else
            {
              // full value of this sequence cannot be represented as UTF-8
              return new _eSeq<byte>();
            }
          }
        }
      }
    }
    public override _eSeq<byte> preamble()
    {
      return new _eSeq<byte>();
    }
    public bool _lEqual(_n__UTF8_Encoder _vArg_141_12)
    {
      // Holds no state, so every instance equals every other.
      return !(((object)this != (object)_vArg_141_12)) || true;
    }
    public override bool Equals(object _lArg)
    {
      return ((_lArg == (object)this) || ((_lArg != null) && (_lArg.GetType() == typeof(_n__UTF8_Encoder)) && _lEqual((_n__UTF8_Encoder)_lArg)));
    }
  }
}
