/*
 * Decodes one byte at a time as ASCII: process keeps only the latest byte, charReady says whether
 * that byte is a usable character, and getCompletedCharacter returns it as a char.
 */
namespace Ralroza {
    public
    sealed
    class _n_AsciiDecoder : CharDecoder {
        private byte b;
        public override void
        process(byte bb) {
            b = bb;
        }
        public override void
        reset() {
            b = (_eSystem._lNatToByte(0));
        }
        public override bool
        charReady() {
            // Only bytes 1 to 126 count as ready. 0, 127 and anything from 128 up are never
            // reported: 65 yields 'A', while 200 is held but not ready.
            int checkVariable = _eSystem._oPlus(b);
            return ((0 < checkVariable)
               && (checkVariable < 127));
        }
        public override char
        getCompletedCharacter() {
            return ((char)_eSystem._oPlus(b));
        }


        public _n_AsciiDecoder() {
            b = _eSystem._lNatToByte(0);
        }

        public bool _lEqual(_n_AsciiDecoder _vArg_113_9) {
            if (this == _vArg_113_9) {
                return true;
            }

            return _vArg_113_9.b == b;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_AsciiDecoder) &&
               _lEqual(((_n_AsciiDecoder)_lArg)));
        }

    } // _n_AsciiDecoder
} // Ralroza
