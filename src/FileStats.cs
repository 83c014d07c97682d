/*
 * Holds a file's three timestamps, its attribute set and its size, and builds a one-line
 * description of them. toString first works out which of five attributes are set. It then writes
 * either the directory flag or the size, then the three times, then the attribute names joined
 * with semicolons. Equality compares every field.
 */
namespace Ralroza {
    public
    sealed
    class FileStats : _eAny {
        public Time created;
        public Time lastModified;
        public Time lastAccessed;
        public _eSet<FileAttribute> attribs;
        public int size;
        public override _eSeq<char> toString()
        {
            // One slot per attribute in a fixed order (read, write, archive, system, hidden). A
            // slot holds the name when the attribute is set and null when it is not, so later
            // filtering only has to drop nulls.
            _eSeq<_eSeq<char>> attribNames = new _eSeq<_eSeq<char>>()._lAppend(
                ((attribs._ovIn(FileAttribute.read) ? _eSystem._lString("read") : null)),
                ((attribs._ovIn(FileAttribute.write) ? _eSystem._lString("write") : null)),
                ((attribs._ovIn(FileAttribute.archive) ? _eSystem._lString("archive") : null)),
                ((attribs._ovIn(FileAttribute.system) ? _eSystem._lString("system") : null)))._lAppend(
                ((attribs._ovIn(FileAttribute.hidden) ? _eSystem._lString("hidden") : null)));

                _eSeq<_eSeq<char>>presentNames = new _eSeq<_eSeq<char>>();
                // _oHash gives the slot count the loop walks. index runs from 0 up to it and
                // copies each non-null name into presentNames, keeping the same order.
                int attribCount = attribNames._oHash();
                int index = 0;
                while (attribCount != index) {
                    if (attribNames._oIndex(index) != null)
                        presentNames = presentNames.append(attribNames._oIndex(index));
                    index = _eSystem._oSucc(index);
                }
            // A directory is described without its size; anything else gets its size in bytes. For
            // a 10-byte file with read and hidden set, the text says "file of size 10 bytes" and
            // ends with read and hidden interleaved with ";".
            return _eSystem._lString("FileStats object represents a ")._oPlusPlus(
                ((attribs._ovIn(FileAttribute.directory)
                ? _eSystem._lString("directory")
                : ((_eSystem._lString("file of size "))._oPlusPlus(_eSystem._ltoString(size)))._oPlusPlus(_eSystem._lString(" bytes")))))._oPlusPlus(
                ((_eSystem._lString(", Created: "))._oPlusPlus(created.toString())))._oPlusPlus(
                ((_eSystem._lString(", Last-modified: "))._oPlusPlus(lastModified.toString())))._oPlusPlus(
                ((_eSystem._lString(", Last-accessed: "))._oPlusPlus(lastAccessed.toString())))._oPlusPlus(
                ((_eSystem._lString(", With attributes: "))._oPlusPlus(
               RtsGlobals.interleave<char>(presentNames, _eSystem._lString(";")))));
                
        }
    
        public FileStats(Time _vcreated, Time _vlastModified, Time _vlastAccessed, _eSet<FileAttribute> _vattribs,
         int _vsize)
          {
            created = _vcreated;
            lastModified = _vlastModified;
            lastAccessed = _vlastAccessed;
            attribs = _vattribs;
            size = _vsize;
        }

        public bool _lEqual(FileStats _vArg_4_9) {
            if (this == _vArg_4_9) {
                return true;
            }

            return (_vArg_4_9.created._lEqual(created) && _vArg_4_9.lastModified._lEqual(lastModified) &&
               _vArg_4_9.lastAccessed._lEqual(lastAccessed) && _vArg_4_9.attribs._lEqual(attribs) && _vArg_4_9.size ==
               size);
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(FileStats) &&
               _lEqual(((FileStats)_lArg)));
        }

    } // FileStats
} // Ralroza
