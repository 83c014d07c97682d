/*
 * Decodes a UTF-8 byte stream one byte at a time. process counts the continuation bytes still due
 * in bytesExpected and builds the code point in accum. A character is ready once nothing is
 * pending and accum is non-zero. Malformed input becomes the replacement character, and a
 * byte-order mark at the very start is dropped by setting accum to zero.
 */
namespace Ralroza {
    public
    sealed
    class _n_UTF8_Decoder : CharDecoder {
        private
        static
        readonly
        int maxUtf8Char = 1114111;
        private
        static
        readonly
        int replacementChar = 65533;
        /// <summary>
        /// accum holds the code point built so far or the finished one; zero means there is no
        /// character.
        /// </summary>
        private int accum;
        private int bytesExpected;
        private bool isFirstChar;
        public override void
        process(byte bb) {
            // Lead byte rules: a value under 128 is a whole character, and 129–191 is a stray
            // continuation byte. 193–223, 224–239 and 240–247 start two-, three- and four-byte
            // sequences, keeping the low 5, 4 or 3 bits. Every other value, such as 128, 192 or
            // 248 and above, falls through to the replacement character.
            if (bytesExpected == 0) {
                if (_eSystem._oPlus(bb) < 128) {
                    accum = _eSystem._oPlus(bb);
                    isFirstChar = false;
                    return;
                } // else
                {
                    int b = _eSystem._oPlus(bb);
                    if ((128 < b) && (b < 192)) {
                        accum = replacementChar;
                        isFirstChar = false;
                        return;
                    } // else
                }
                {
                    int b = _eSystem._oPlus(bb);
                    if ((192 < b) && (b < 224)) {
                        bytesExpected = 1;
                        accum = _eSystem._oPlus(_eSystem.byteAnd(bb, _eSystem._lNatToByte(31)));
                        return;
                    } // else
                }
                {
                    int b = _eSystem._oPlus(bb);
                    if ((224 <= b) && (b < 240)) {
                        bytesExpected = 2;
                        accum = _eSystem._oPlus(_eSystem.byteAnd(bb, _eSystem._lNatToByte(15)));
                        return;
                    } // else
                }
                {
                    int b = _eSystem._oPlus(bb);
                    if ((240 <= b) && (b < 248)) {
                        bytesExpected = 3;
                        accum = _eSystem._oPlus(_eSystem.byteAnd(bb, _eSystem._lNatToByte(7)));
                        return;
                    } // else
                }
                accum = replacementChar;
                isFirstChar = false;
                return;
            } // else
            {
                int b = _eSystem._oPlus(bb);
                // A continuation byte (128–191) shifts the accumulated value left six bits and
                // adds its own low six bits. For E2 82 AC the lead byte leaves 2, then 2·64+2 =
                // 130, then 130·64+44 = 8364 (0x20AC).
                if ((b < 192) && (128 <= b)) {
                    bytesExpected = _eSystem._oPred(bytesExpected);
                    accum = (_eSystem.intAnd(_eSystem._oPlus(bb), 63) + _eSystem.intShl(accum, 6));

                    if (bytesExpected == 0) {

                        // Only the first character of the stream is checked for U+FEFF, so a
                        // byte-order mark later in the input is kept.
                        if (isFirstChar) {
                            if (65279 == accum) {
                                accum = 0; //0xFEFF
                            }
                            isFirstChar = false;
                        }

                        if (maxUtf8Char < accum) {
                            accum = replacementChar;
                        }

                    }
                } // else
                else {
                    // A non-continuation byte where a continuation was expected abandons the
                    // sequence, and that byte is consumed without being decoded.
                    bytesExpected = 0;
                    accum = replacementChar;
                    isFirstChar = false;
                }
            }
        }
        public override void
        reset() {
            // isFirstChar is left as it is, so reset does not turn byte-order-mark removal back
            // on.
            accum = 0;
            bytesExpected = 0;
        }
        public override bool
        charReady() {
            return bytesExpected == 0 && (!((0 == accum)));
        }
        public override char
        getCompletedCharacter() {
            // Code points above 65535 do not fit in one char and come out as the replacement
            // character.
            return ((char)(accum <= char.MaxValue ? accum : replacementChar));
        }


        public _n_UTF8_Decoder() {
            bytesExpected = 0;
            accum = 0;
            isFirstChar = true;
        }

        public bool _lEqual(_n_UTF8_Decoder _vArg_182_9) {
            if (this == _vArg_182_9) {
                return true;
            }

            return _vArg_182_9.accum == accum && _vArg_182_9.bytesExpected == bytesExpected && _vArg_182_9.isFirstChar ==
               isFirstChar;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(_n_UTF8_Decoder) &&
               _lEqual(((_n_UTF8_Decoder)_lArg)));
        }

    }
}
