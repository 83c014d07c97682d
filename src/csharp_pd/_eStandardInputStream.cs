/*
 * Wraps a Stream and forwards close and single-byte read to _eLowLevelSupport, which reports each
 * outcome through a FileError out parameter. getCsharpStream hands back the wrapped stream, and
 * two wrappers are equal when they hold the same stream reference.
 */
namespace Ralroza {
using System;
using System.IO;

public sealed class _eStandardInputStream : _eInputStream {
  private Stream strm;
  public _eStandardInputStream(Stream _vstrm) {
    strm = _vstrm;
  }

  //- - - - The multimethod member functions - - - -

  public override void close(out FileError ret) {
    _eLowLevelSupport.close(strm, out ret);
  }

  public override void read(out byte b, out FileError ret) {
    _eLowLevelSupport.read(strm, out b, out ret);
  }

  public override Stream getCsharpStream() {
    return strm;
  }

  /// <summary>
  /// Equality compares stream references, not stream contents.
  /// </summary>
  public bool _lEqual(_eStandardInputStream _vArg_8_9) {
    return this == _vArg_8_9 ?
             true :
             _vArg_8_9.strm == this.strm;
  }

  public override bool Equals(Object _lArg) {
    return (_lArg == this)
           ||
           (_lArg != null
            && _lArg.GetType() == typeof(_eStandardInputStream)
            && this._lEqual((_eStandardInputStream)_lArg));
  }
}

}
