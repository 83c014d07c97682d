/*
 * Maps each byte straight to the char with the same code, holding only the latest byte.
 */
namespace Ralroza {
    public
    sealed
    class _n_DefaultDecoder : CharDecoder {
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
            // Any non-zero byte is ready, so byte 0xE9 yields char 233. A zero byte, like the
            // state after reset, reports nothing.
            return !((_eSystem._oPlus(b) == 0));
        }
        public override char
        getCompletedCharacter() {
            return ((char)_eSystem._oPlus(b));
        }


        public _n_DefaultDecoder() {
            b = _eSystem._lNatToByte(0);
        }

        public bool _lEqual(_n_DefaultDecoder _vArg_69_9) {
            if (this == _vArg_69_9) {
                return true;
            }

            return _vArg_69_9.b == b;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_DefaultDecoder) &&
               _lEqual(((_n_DefaultDecoder)_lArg)));
        }

    }
}
