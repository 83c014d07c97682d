/*
 * Decodes UTF-8 one byte at a time. process builds a code point in accum, while bytesExpected
 * counts the continuation bytes still due. charReady reports when a sequence is complete. The next
 * lead byte overwrites accum, so the character must be read before more bytes are fed.
 */
namespace Ralroza
{
  // sealed beacuse this class is present at the equivalence level
  public sealed class _n__UTF8_Decoder : CharDecoder
  {
    private int accum;
    private int bytesExpected;
    public override void process(byte bb)
    {
      if ((0 == (bytesExpected)))
      {
        if (bb < 128)
        {
          this.accum = bb;
          return;
        }
        else
        {
          // A continuation byte with no lead before it sets accum to 0, so nothing is reported for
          // it.
          if (bb < 192)
          {
            this.accum = 0;
            return;
          }
          else
          {
            if (bb < 224)
            {
              bytesExpected = 1;
              this.accum = _eSystem.byteAnd(bb, 0x1F);
              return;
            }
            else
            {
              if (bb < 240)
              {
                bytesExpected = 2;
                this.accum = _eSystem.byteAnd(bb, 0x0F);
                return;
              }
              else
              {
                bytesExpected = 3;
                this.accum = _eSystem.byteAnd(bb, 0x07);
                return;
              }
            }
          }
        }
      }
      else
      {
        int y = bb;
        // Only bytes 128 to 191 continue a sequence; each multiplies accum by 64, shifting earlier
        // bits six places left.
        if (((((((y) < (192))) && ((((128) <= (y))))))))
        {
          bytesExpected = ((bytesExpected) - 1);
          this.accum = ((64 * (this.accum)) + (_eSystem.byteAnd(bb, 0x3F)));
        }
        else
        {
          // Any other byte mid-sequence drops the partial character and is itself discarded, not
          // restarted as a lead byte.
          bytesExpected = 0;
          this.accum = 0;
        }
      }
    }
    public override void reset()
    {
      this.accum = 0;
      bytesExpected = 0;
    }
    public override bool charReady()
    {
      // A zero accum is never reported, so a NUL byte or a dropped sequence yields no character.
      return ((((bytesExpected) == (0))) && ((false == ((0 == (this.accum))))));
    }
    public override char getCompletedCharacter()
    {
      // Four-byte sequences can exceed the 16-bit char range and come back as U+FFFD.
      return (char)(this.accum <= char.MaxValue ? this.accum : 0xFFFD);
    }
    public bool _lEqual(_n__UTF8_Decoder _vArg_179_9)
    {
      if (((object)this == (object)_vArg_179_9))
      {
        return true;
      }
      if (!((_vArg_179_9.accum == accum)))
      {
        return false;
      }
      return ((_vArg_179_9.bytesExpected) == (bytesExpected));
    }
    public override bool Equals(object _lArg)
    {
      return ((_lArg == (object)this) || ((_lArg != null) && (_lArg.GetType() == typeof(_n__UTF8_Decoder)) && _lEqual((_n__UTF8_Decoder)_lArg)));
    }
    public _n__UTF8_Decoder()
    {
      this.bytesExpected = 0;
      this.accum = 0;
    }
  }
}
