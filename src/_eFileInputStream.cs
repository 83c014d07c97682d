/*
 * Reads bytes from the file a FileRef refers to. Every operation gets the native descriptor from
 * fref, turns it into a C# Stream with _eLowLevelSupport and hands the work to _eLowLevelSupport,
 * which reports the outcome through the out FileError. The stored environment is used only in
 * equality.
 */
namespace Ralroza {
    using System;
    using System.IO;
    public
    sealed
    class _eFileInputStream : _eInputStream {
        private FileRef fref;
        private Environment env;
        public override void
        close(out FileError ret) {
            // The stream is looked up again on each call instead of being kept in a field, so
            // close and read act on the stream the current descriptor maps to.
            _eLowLevelSupport.close(_eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor()), out ret);
        }
        public override void
        read(out byte b, out FileError ret) {
            _eLowLevelSupport.read(_eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor()), out b, out ret);
        }
        public override Stream
        getCsharpStream() {
            return _eLowLevelSupport.nativeFileDescriptorToCsharpStream(fref.getNativeFileDescriptor());
        }
         

        public _eFileInputStream(FileRef _vfref, Environment _venv) {
            fref = _vfref;
            env = _venv;
        }

        public bool _lEqual(_eFileInputStream _vArg_8_9) {
            if (this == _vArg_8_9) {
                return true;
            }

            return _vArg_8_9.fref._lEqual(fref) && _vArg_8_9.env._lEqual(env);
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_eFileInputStream) &&
               _lEqual(((_eFileInputStream)_lArg)));
        }

    } // _eFileInputStream
} // Ralroza
