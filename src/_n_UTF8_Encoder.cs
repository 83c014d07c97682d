/*
 * Encodes characters as UTF-8 without a byte-order mark, using one to four bytes depending on the
 * size of the code.
 */
namespace Ralroza {
    public
    sealed
    class _n_UTF8_Encoder : CharEncoder {
        private
        static
        readonly
        int maxUtf8Char = 1114111;
        private
        static
        readonly
        int replacementChar = 65533;
        public override
        _eSeq<byte> encode(char c) {
            int r = _eSystem._oPlus(c);
            // Codes above maxUtf8Char are swapped for the replacement character before encoding.
            int orig = (r <= maxUtf8Char) ? r : replacementChar;
            // One byte below 128, two below 2048 (110xxxxx 10xxxxxx), three below 65536, otherwise
            // four; each trailing byte carries six bits ORed with 128. E.g. 233 gives 233>>6|192 =
            // 195 and 233&63|128 = 169, and 8364 gives 226, 130, 172.
            if (orig < 128) {
                return new _eSeq<byte>(_eSystem._lNatToByte(orig));
            } // else
            if (orig < 2048) {
                return
                    new _eSeq<byte>()._lAppend(_eSystem._lNatToByte(_eSystem.intOr(_eSystem.intShr(orig, 6), 192)),
                        _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(orig, 63), 128)));
            } // else
            if (orig < 65536) {
                return
                        new _eSeq<byte>()._lAppend(_eSystem._lNatToByte(_eSystem.intOr(_eSystem.intShr(orig, 12), 224)),
                            _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(_eSystem.intShr(orig, 6), 63), 128)),
                            _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(orig, 63), 128)));
            } // else
            return
                new _eSeq<byte>()._lAppend(_eSystem._lNatToByte(_eSystem.intOr(_eSystem.intShr(orig, 18), 240)),
                    _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(_eSystem.intShr(orig, 12), 63), 128)),
                    _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(_eSystem.intShr(orig, 6), 63), 128)),
                    _eSystem._lNatToByte(_eSystem.intOr(_eSystem.intAnd(orig, 63), 128)));
        }
        public override
        _eSeq<byte> preamble() {
            return new _eSeq<byte>();
        }




        public _n_UTF8_Encoder() {
        }

        public bool _lEqual(_n_UTF8_Encoder _vArg_140_11) {
            return (this != _vArg_140_11) || true;

        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_UTF8_Encoder) &&
               _lEqual(((_n_UTF8_Encoder)_lArg)));
        }

    }
}
