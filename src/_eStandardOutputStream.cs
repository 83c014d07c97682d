/*
 * Wraps an already open System.IO.Stream as an output stream. write, flush and close pass that
 * stream to _eLowLevelSupport, which reports the outcome through the out FileError, and
 * getCsharpStream exposes the same stream.
 */
namespace Ralroza {
    using System.IO;
    public
    sealed
    class _eStandardOutputStream : _eOutputStream {
        private readonly Stream strm;
        public override void
        close(out FileError ret) {
            _eLowLevelSupport.close(strm, out ret);
        }

        public override void
        flush(out FileError ret) {
            _eLowLevelSupport.flush(strm, out ret);
        }
        public override void
        write(byte b, out FileError ret) {
            _eLowLevelSupport.write(strm, b, out ret); ;
        }

        public override Stream
        getCsharpStream() {
            return strm;
        }


        public _eStandardOutputStream(System.IO.Stream _vstrm) {
            strm = _vstrm;
        }

        /// <summary>
        /// Two wrappers are equal only when they hold the very same Stream object.
        /// </summary>
        public bool _lEqual(_eStandardOutputStream _vArg_8_9) {
            if (this == _vArg_8_9) {
                return true;
            }
            return _vArg_8_9.strm == strm;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_eStandardOutputStream) &&
               _lEqual(((_eStandardOutputStream)_lArg)));
        }

    } // _eStandardOutputStream
} // Ralroza
