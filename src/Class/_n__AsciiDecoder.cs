/*
 * Decodes ASCII one byte at a time. process keeps only the latest byte, and charReady decides
 * whether that byte counts as a character. getCompletedCharacter then casts it, so the caller must
 * read it before the next byte overwrites it.
 */
namespace Ralroza
{
  // sealed beacuse this class is present at the equivalence level
  public sealed class _n__AsciiDecoder : CharDecoder
  {
    private byte b;
    public override void process(byte bb)
    {
      b = bb;
    }
    public override void reset()
    {
      this.b = 0;
    }
    public override bool charReady()
    {
      int y = b;
      // Printable bytes 32 to 126 are ready, and of the rest only line feed 10 and carriage return
      // 13 are; tab 9 and 127 yield nothing.
      if ((((127 <= (y)) || ((((y) < (32)))))))
      {
        return ((((10 == (b)) || ((13 == (b))))));
      }
      else
      {
        return true;
      }
    }
    public override char getCompletedCharacter()
    {
      return (char)(b);
    }
    public bool _lEqual(_n__AsciiDecoder _vArg_113_9)
    {
      if (((object)this == (object)_vArg_113_9))
      {
        return true;
      }
      return ((_vArg_113_9.b) == (b));
    }
    public override bool Equals(object _lArg)
    {
      return ((_lArg == (object)this) || ((_lArg != null) && (_lArg.GetType() == typeof(_n__AsciiDecoder)) && _lEqual((_n__AsciiDecoder)_lArg)));
    }
    public _n__AsciiDecoder()
    {
      this.b = 0;
    }
  }
}
