/*
 * Keeps a lazily built static table from encoding names to encoder/decoder pairs and answers
 * lookups by name, returning null for names not in the table. The empty name and "default" both
 * map to default encoder and decoder instances, while "ascii" and "utf8" each have their own.
 * CharDecoder adds abstract members for taking a byte, resetting, testing readiness and returning
 * a character.
 */
using System;
using Ralroza;

namespace Ralroza
{
public class CharEncoderDecoder : _eAny
{
   static private _eMap<_eSeq<Char>,_ePair<CharEncoder,CharDecoder>> _vConstValue_9_11;
   static private bool _li_encodingTable = false;
   /// <summary>
   /// The table is built on the first call and then cached behind its flag. Keys and pairs are
   /// matched by position, so the i-th name gets the i-th pair, and the encoder and decoder objects
   /// are created once, at that point.
   /// </summary>
   static _eMap<_eSeq<Char>,_ePair<CharEncoder,CharDecoder>> encodingTable()
  { if (CharEncoderDecoder._li_encodingTable == false)
    { CharEncoderDecoder._vConstValue_9_11 = new _eMap<_eSeq<Char>,_ePair<CharEncoder,CharDecoder>>(new _eSeq<_eSeq<Char>>()._lAppend(_eSystem._lString(""),_eSystem._lString("default"),_eSystem._lString("ascii"),_eSystem._lString("utf8")), null, new _eSeq<_ePair<CharEncoder,CharDecoder>>()._lAppend(new _ePair<CharEncoder,CharDecoder>(new _n_DefaultEncoder(),new _n_DefaultDecoder()),new _ePair<CharEncoder,CharDecoder>(new _n_DefaultEncoder(),new _n_DefaultDecoder()),new _ePair<CharEncoder,CharDecoder>(new _n_AsciiEncoder(),new _n_AsciiDecoder()),new _ePair<CharEncoder,CharDecoder>(new _n_UTF8_Encoder(),new _n_UTF8_Decoder())));
      CharEncoderDecoder._li_encodingTable = true;}
return CharEncoderDecoder._vConstValue_9_11;}
   static public bool isRecognisedEncoding(_eSeq<Char> s)
  {return (CharEncoderDecoder.encodingTable().dom()._ovIn(s));}
   /// <summary>
   /// Membership is tested first because the map's indexer does not check for a match and would
   /// read whatever entry sits at the key's insertion point.
   /// </summary>
   static public CharEncoder getEncoder(_eSeq<Char> s)
  { return (CharEncoderDecoder.isRecognisedEncoding(s)? CharEncoderDecoder.encodingTable()._oIndex(s).x : null);}
   static public CharDecoder getDecoder(_eSeq<Char> s)
  { return (CharEncoderDecoder.isRecognisedEncoding(s)?CharEncoderDecoder.encodingTable()._oIndex(s).y : null);}
   public CharEncoderDecoder() {}
   public bool _lEqual(CharEncoderDecoder _vArg_9_11) {return (object.ReferenceEquals(this, _vArg_9_11) || true);}
   public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(CharEncoderDecoder) && _lEqual((CharEncoderDecoder)_lArg));}
};
public abstract class CharDecoder : CharEncoderDecoder
{
   abstract public void process(Byte bb);
   abstract public void reset();
   abstract public bool charReady();
   abstract public Char getCompletedCharacter();
 public CharDecoder() : base() {}
 public bool _lEqual(CharDecoder _vArg_7_22) {return (object.ReferenceEquals(this, _vArg_7_22) || true);}
 public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(CharDecoder) && _lEqual((CharDecoder)_lArg));}
}
}
