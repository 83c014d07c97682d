/*
 * Describes an operating system by its type, major and minor version and service pack major and
 * minor version. It formats this as text and compares two descriptions field by field, and it is
 * marked serializable.
 */
namespace Ralroza {
    using System;
    [Serializable]
    public class OsInfo : _eStorable {
        public OsType type;
        public int osMajorVersion;
        public int osMinorVersion;
        public int spMajorVersion;
        public int spMinorVersion;

        /// <summary>
        /// Both service pack numbers default to 0, so a description built this way prints as SP0.0.
        /// </summary>
        public OsInfo(OsType _vtype, int _vosMajorVersion, int _vosMinorVersion) {
            type = _vtype;
            osMajorVersion = _vosMajorVersion;
            osMinorVersion = _vosMinorVersion;
            spMajorVersion = 0;
            spMinorVersion = 0;
        }

        public OsInfo(OsType _vtype, int _vosMajorVersion, int _vosMinorVersion, int _vspMajorVersion, 
            int _vspMinorVersion) {
            type = _vtype;
            osMajorVersion = _vosMajorVersion;
            osMinorVersion = _vosMinorVersion;
            spMajorVersion = _vspMajorVersion;
            spMinorVersion = _vspMinorVersion;
        }

        /// <summary>
        /// Builds "&lt;type&gt; &lt;major&gt;.&lt;minor&gt; SP&lt;spMajor&gt;.&lt;spMinor&gt;",
        /// with the type text taken from _eEnum&lt;OsType&gt;._ltoString. E.g. major 6, minor 1 and
        /// service pack 1.0 give the type text followed by " 6.1 SP1.0".
        /// </summary>
        public override _eSeq<char> toString() {
            return _eEnum<OsType>._ltoString(type).append(' ')._oPlusPlus(_eSystem._ltoString(osMajorVersion).append
                ('.'))._oPlusPlus(_eSystem._ltoString(osMinorVersion))._oPlusPlus(_eSystem._lString(" SP"))._oPlusPlus
                (_eSystem._ltoString(spMajorVersion).append('.'))._oPlusPlus(_eSystem._ltoString(spMinorVersion));
        }

        public bool _lEqual(OsInfo _vArg_5_9) {
            if (this == _vArg_5_9) {
                return true;
            }

            // All five fields must match, so two descriptions that differ only in service pack
            // numbers are unequal.
            return _vArg_5_9.type == type && _vArg_5_9.osMajorVersion == osMajorVersion && _vArg_5_9.osMinorVersion ==
               osMinorVersion && _vArg_5_9.spMajorVersion == spMajorVersion && _vArg_5_9.spMinorVersion ==
               spMinorVersion;
        }

        public override bool Equals(object _lArg) {
            return this == _lArg ||
               (_lArg != null &&
                _lArg.GetType() == typeof(OsInfo) &&
               _lEqual(((OsInfo)_lArg)));
        }

    } // OsInfo
} // Ralroza
