/*
 * Pairs a directory part with a file name, both held as char sequences, and compares two paths by
 * both parts.
 */
namespace Ralroza {
    public
    class FilePath : _eAny {
        public _eSeq<char> pathName;
        public _eSeq<char> fileName;
        public override
        _eSeq<char> toString() {
            // Joins the two parts with nothing between them, so any separator has to be part of
            // pathName: "dir/" with "a.txt" gives "dir/a.txt", while "dir" gives "dira.txt".
            return pathName._oPlusPlus(fileName);
        }

        public FilePath(_eSeq<char> _vpathName, _eSeq<char> _vfileName) {
            pathName = _vpathName;
            fileName = _vfileName;
        }

        public bool _lEqual(FilePath _vArg_5_9) {
            if (this == _vArg_5_9) {
                return true;
            }

            return _vArg_5_9.pathName._lEqual(pathName) && _vArg_5_9.fileName._lEqual(fileName);
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(FilePath) &&
               _lEqual(((FilePath)_lArg)));
        }

    } // FilePath
} // Ralroza
