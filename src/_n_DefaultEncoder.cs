/*
 * Encodes each character as one byte with no preamble, keeping codes 0 to 255 as they are.
 */
namespace Ralroza {
    public
    sealed
    class _n_DefaultEncoder : CharEncoder {
        public override
        _eSeq<byte> encode(char c) {
            // Characters from 256 up are replaced by '?' before conversion, so char 233 gives byte
            // 233 while char 0x263A gives the byte for '?'.
            return new _eSeq<byte>(
                _eSystem._lNatToByte(_eSystem._oPlus(_eSystem._oPlus(c) < 256 ? c : '?')));
        }
        public override
        _eSeq<byte> preamble() {
            return new _eSeq<byte>();
        }


        public _n_DefaultEncoder() {
        }

        public bool _lEqual(_n_DefaultEncoder _vArg_54_12) {
            return (this != _vArg_54_12) || true;

        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_DefaultEncoder) &&
               _lEqual(((_n_DefaultEncoder)_lArg)));
        }

    } // _n_DefaultEncoder
} // Ralroza
