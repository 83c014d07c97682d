/*
 * Decodes one byte per character: process keeps the latest byte and getCompletedCharacter casts
 * it, so bytes 128 to 255 map straight to U+0080 to U+00FF.
 */
namespace Ralroza
{
  // sealed beacuse this class is present at the equivalence level
  public sealed class _n__DefaultDecoder : CharDecoder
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
      // Every byte is a character except 0 and 127, which are reported as not ready.
      return ((((b) != 0) && !((127 == (b)))));
    }
    public override char getCompletedCharacter()
    {
      return (char)(b);
    }
    public bool _lEqual(_n__DefaultDecoder _vArg_69_9)
    {
      if (((object)this == (object)_vArg_69_9))
      {
        return true;
      }
      return ((_vArg_69_9.b) == (b));
    }
    public override bool Equals(object _lArg)
    {
      return ((_lArg == (object)this) || ((_lArg != null) && (_lArg.GetType() == typeof(_n__DefaultDecoder)) && _lEqual((_n__DefaultDecoder)_lArg)));
    }
    public _n__DefaultDecoder()
    {
      this.b = 0;
    }
  }
}
