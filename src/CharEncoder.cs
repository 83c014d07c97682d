/*
 * Abstract contract for character encoders: encode maps one char to bytes, and preamble gives the
 * bytes to emit before the first character.
 */
namespace Ralroza {
    public
    abstract
    class CharEncoder : CharEncoderDecoder {
        public
        abstract
        _eSeq<byte> encode(char c);
        public
        abstract
        _eSeq<byte> preamble();

        public CharEncoder() {
        }

        public bool _lEqual(CharEncoder _vArg_7_14) {
            return (this != _vArg_7_14) || true;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(CharEncoder) &&
               _lEqual(((CharEncoder)_lArg)));
        }

    } // CharEncoder
} // Ralroza
