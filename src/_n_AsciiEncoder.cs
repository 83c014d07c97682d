/*
 * Encodes each character as exactly one byte and has no preamble.
 */
namespace Ralroza {
    public
    sealed
    class _n_AsciiEncoder : CharEncoder {
        public override
        _eSeq<byte> encode(char c) {
            // Codes below 127 pass through unchanged; everything else, including 127 itself,
            // becomes 127. So 'A' (65) gives 65 and 'é' (233) gives 127.
            return new _eSeq<byte>(
                _eSystem._lNatToByte(_eSystem._oPlus(c) < 127 ? _eSystem._oPlus(c) : 127));
        }
        public override
        _eSeq<byte> preamble() {
            return new _eSeq<byte>();
        }



        public _n_AsciiEncoder() {
        }

        public bool _lEqual(_n_AsciiEncoder _vArg_97_12) {
            return (this != _vArg_97_12) || true;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_AsciiEncoder) &&
               _lEqual(((_n_AsciiEncoder)_lArg)));
        }

    } // _n_AsciiEncoder

} // Ralroza
