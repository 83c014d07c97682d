/*
 * Writes and reads a fixed stream header: a length-prefixed magic byte sequence, a system version,
 * a user version and a reserved block. Sizes and values come from static constants, each built on
 * first access and cached behind its own flag. Writing is static and reading fills an instance.
 * Both stop at the first step whose FileError is not success and leave that error in ret. A header
 * only counts as valid after read has completed every step and the magic read from the stream
 * equals the built-in one.
 */
using System;
using Nat = System.Int32;
using Int = System.Int32;

namespace Ralroza
{
 public sealed class _eStreamHeader : _eAny
 {
  private static _eSeq<Byte> _vConstValue_19_11;
  private static bool _li_Magic = false;
  /// <summary>
  /// Eight characters, each converted through _oPlus and _lNatToByte to a byte; writeMagic emits
  /// their count and then these bytes.
  /// </summary>
  private static _eSeq<Byte> _aMagic()
  {if (_eStreamHeader._li_Magic == false)
  {_eStreamHeader._vConstValue_19_11 = new _eSeq<Byte>()._lAppend(_eSystem._lNatToByte(_eSystem._oPlus('E')), _eSystem._lNatToByte(_eSystem._oPlus('s')),
         _eSystem._lNatToByte(_eSystem._oPlus('c')), _eSystem._lNatToByte(_eSystem._oPlus('h')), _eSystem._lNatToByte(_eSystem._oPlus('e')),
         _eSystem._lNatToByte(_eSystem._oPlus('r')), _eSystem._lNatToByte(_eSystem._oPlus('!')),_eSystem._lNatToByte(_eSystem._oPlus('J')));
    _eStreamHeader._li_Magic = true;}
    return _eStreamHeader._vConstValue_19_11;}
  private static Nat _vConstValue_22_11;
  private static bool _li_SysVer = false;
  /// <summary>
  /// This system version is written into every header. Read stores whatever arrives in sysVer
  /// without comparing it with this value.
  /// </summary>
  public static Nat _aSysVer()
  {if (_eStreamHeader._li_SysVer == false)
  {_eStreamHeader._vConstValue_22_11 = 0;
    _eStreamHeader._li_SysVer = true;}
    return _eStreamHeader._vConstValue_22_11;}
  private static Nat _vConstValue_24_11;
  private static bool _li_MagicLength = false;
  private static Nat _aMagicLength()
  {if (_eStreamHeader._li_MagicLength == false)
  {_eStreamHeader._vConstValue_24_11 = 2 + _eStreamHeader._aMagic()._oHash();
    _eStreamHeader._li_MagicLength = true;}
    return _eStreamHeader._vConstValue_24_11;}
  private static Nat _vConstValue_25_11;
  private static bool _li_VersionSize = false;
  private static Nat _aVersionSize()
  {if (_eStreamHeader._li_VersionSize == false)
  {_eStreamHeader._vConstValue_25_11 = 2;
    _eStreamHeader._li_VersionSize = true;}
    return _eStreamHeader._vConstValue_25_11;}
  private static Nat _vConstValue_26_11;
  private static bool _li_RsvdHdrDataFieldSize = false;
  private static Nat _aRsvdHdrDataFieldSize()
  {if (_eStreamHeader._li_RsvdHdrDataFieldSize == false)
  {_eStreamHeader._vConstValue_26_11 = 8;
    _eStreamHeader._li_RsvdHdrDataFieldSize = true;}
    return _eStreamHeader._vConstValue_26_11;}
  private static Nat _vConstValue_28_11;
  private static bool _li_NumRsvdNumFields = false;
  /// <summary>
  /// There are four reserved fields of RsvdHdrDataFieldSize each. Write emits them as one zero
  /// value of width 4 * 8 = 32, while read takes them back as four separate 8-wide reads.
  /// </summary>
  private static Nat _aNumRsvdNumFields()
  {if (_eStreamHeader._li_NumRsvdNumFields == false)
  {_eStreamHeader._vConstValue_28_11 = 4;
    _eStreamHeader._li_NumRsvdNumFields = true;}
    return _eStreamHeader._vConstValue_28_11;}
  private static Nat _vConstValue_31_11;
  private static bool _li_SysStrLenBytes = false;
  /// <summary>
  /// Width of the magic length prefix; writeMagic and readMagic must use the same width for the
  /// magic bytes to line up.
  /// </summary>
  public static Nat _aSysStrLenBytes()
  {if (_eStreamHeader._li_SysStrLenBytes == false)
  {_eStreamHeader._vConstValue_31_11 = 2;
    _eStreamHeader._li_SysStrLenBytes = true;}
    return _eStreamHeader._vConstValue_31_11;}
  private static Nat _vConstValue_34_11;
  private static bool _li_UnusedZroRsvdValueIdx = false;
  private static Nat _aUnusedZroRsvdValueIdx()
  {if (_eStreamHeader._li_UnusedZroRsvdValueIdx == false)
  {_eStreamHeader._vConstValue_34_11 = 0;
    _eStreamHeader._li_UnusedZroRsvdValueIdx = true;}
    return _eStreamHeader._vConstValue_34_11;}
  private static Nat _vConstValue_35_11;
  private static bool _li_UnusedOneRsvdValueIdx = false;
  private static Nat _aUnusedOneRsvdValueIdx()
  {if (_eStreamHeader._li_UnusedOneRsvdValueIdx == false)
  {_eStreamHeader._vConstValue_35_11 = 1;
    _eStreamHeader._li_UnusedOneRsvdValueIdx = true;}
    return _eStreamHeader._vConstValue_35_11;}
  private static Nat _vConstValue_36_11;
  private static bool _li_UnusedTwoRsvdValueIdx = false;
  private static Nat _aUnusedTwoRsvdValueIdx()
  {if (_eStreamHeader._li_UnusedTwoRsvdValueIdx == false)
  {_eStreamHeader._vConstValue_36_11 = 2;
    _eStreamHeader._li_UnusedTwoRsvdValueIdx = true;}
    return _eStreamHeader._vConstValue_36_11;}
  private static Nat _vConstValue_37_11;
  private static bool _li_UnusedThrRsvdValueIdx = false;
  private static Nat _aUnusedThrRsvdValueIdx()
  {if (_eStreamHeader._li_UnusedThrRsvdValueIdx == false)
  {_eStreamHeader._vConstValue_37_11 = 3;
    _eStreamHeader._li_UnusedThrRsvdValueIdx = true;}
    return _eStreamHeader._vConstValue_37_11;}
  private static void writeMagic(_eOutputStream stream, _eSeq<Byte> arg, out FileError ret)
  {stream.write(arg._oHash(), _eStreamHeader._aSysStrLenBytes(),out ret); if (ret == FileError.success) stream.write(arg,out ret);}
  /// <summary>
  /// On a failed length read, magic is reset to empty, so valid() stays false. A failed byte read
  /// leaves whatever stream.read assigned.
  /// </summary>
  private void readMagic(_eInputStream stream, out FileError ret)
  {int size; stream.read(out size,_eStreamHeader._aSysStrLenBytes(),out ret);
 if (ret == FileError.success) stream.read(out magic,size,out ret);
 else magic = new _eSeq<Byte>();}
 /// <summary>
 /// Field order here must match read: magic, system version, user version, reserved block. Each
 /// write runs only if the previous one returned success, so ret ends as the first failure or as
 /// success.
 /// </summary>
 public static void write(_eOutputStream stream, Int userVer,out FileError ret)
  {
    // magic headerbytes
    _eStreamHeader.writeMagic(stream,_eStreamHeader._aMagic(),out ret);
    if (ret == FileError.success)
      { stream.write(_eStreamHeader._aSysVer(), _eStreamHeader._aVersionSize(), out ret);
        if (ret == FileError.success)
        { stream.write(userVer, _eStreamHeader._aVersionSize(), out ret);
            if (ret == FileError.success)
            stream.write(0, _eStreamHeader._aRsvdHdrDataFieldSize() * _eStreamHeader._aNumRsvdNumFields(), out ret);
        }
      }
  }
/// <summary>
/// Fills this instance in the same field order as write. The reserved loop counts i down from four
/// and appends each value read to rsvdVals. If any read fails, the loop stops and initialised stays
/// false.
/// </summary>
public void read(_eInputStream stream, out FileError ret)
  { readMagic(stream,out ret); 
    if (ret == FileError.success)
    { stream.read(out sysVer, _eStreamHeader._aVersionSize(), out ret);
     if (ret == FileError.success)
      { stream.read(out usrVer,_eStreamHeader._aVersionSize(), out ret);
            Nat i = _eStreamHeader._aNumRsvdNumFields();
            while (ret == FileError.success && i > 0)
            { Nat temp; stream.read(out temp,_aRsvdHdrDataFieldSize(),out ret);
              // Replaces rsvdVals with a clone before appending, so the sequence object held
              // before this step is not changed by the append.
              _eSeq<Nat> temp3 = (_eSeq<Nat>)rsvdVals.Clone();rsvdVals=temp3;temp3._iz_append(temp);
              i = _eSystem._oPred(i);}
            if (ret == FileError.success) initialised = true;
      }
    }
  }
       /// <summary>
       /// Both conditions are needed: initialised shows every field was read, and the magic
       /// comparison rejects streams that carry another header.
       /// </summary>
       public bool valid() {return (_aMagic()._lEqual(magic) && this.initialised);}
  private _eSeq<Byte> magic;
  public Int sysVer;
  public Int usrVer;
  private _eSeq<Nat> rsvdVals;
   private bool initialised;
  // currently only one system version supported, but this maybe
  // relevant in the future when we have more sophisticated streaming
 public _eStreamHeader()
 {magic = new _eSeq<Byte>(); sysVer = 0; usrVer = 0; rsvdVals = new _eSeq<Nat>(); initialised = false;}
  /// <summary>
  /// Compares every field, including the reserved values and the initialised flag.
  /// </summary>
  public bool _lEqual(_eStreamHeader _vArg_19_11) {return (object.ReferenceEquals(this, _vArg_19_11) || (_vArg_19_11.magic._lEqual(magic) && _vArg_19_11.sysVer == sysVer && _vArg_19_11.usrVer == usrVer && _vArg_19_11.rsvdVals._lEqual(rsvdVals) && _vArg_19_11.initialised == initialised));}
  public override bool Equals(Object _lArg) 
    {return object.ReferenceEquals(_lArg,this) || (!object.ReferenceEquals(_lArg,null) && _lArg.GetType() == typeof(_eStreamHeader) && _lEqual((_eStreamHeader)_lArg));}
};
}
