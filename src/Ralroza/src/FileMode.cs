/*
 * Builds six file-mode flag sets on first request and caches them: read, create and append alone,
 * and each of them combined with text. Each accessor has its own flag and field. The first call
 * builds the set and later calls return that same object. All callers therefore share one
 * instance, so calling an in-place method such as sappend on a returned set would change what
 * every later caller gets.
 */
using System.IO;

namespace Ralroza {
  public static class FileMode {
    private static bool _li_read = false;
    private static _eSet<FileModeType> _vConstValue_8_11;

    public static _eSet<FileModeType> read() {
      if (!_li_read) {
        #line 8 "UsefulFile.pd"
        // The single-value constructor gives a one-member set; the text variants below start from
        // an empty set instead.
        _vConstValue_8_11 = new _eSet<FileModeType>(FileModeType.read);
        // The flag is set only after the field is assigned, so a later call cannot see the flag
        // set while the field is still null.
        _li_read = true;;
      }
      return _vConstValue_8_11;
    }

    private static bool _li_create = false;
    private static _eSet<FileModeType> _vConstValue_9_11;

    public static _eSet<FileModeType> create() {
      if (!_li_create) {
        #line 9 "UsefulFile.pd"
        _vConstValue_9_11 = new _eSet<FileModeType>(FileModeType.create);
        _li_create = true;;
      }
      return _vConstValue_9_11;
    }

    private static bool _li_append = false;
    private static _eSet<FileModeType> _vConstValue_10_11;

    public static _eSet<FileModeType> append() {
      if (!_li_append) {
        #line 10 "UsefulFile.pd"
        _vConstValue_10_11 = new _eSet<FileModeType>(FileModeType.append);
        _li_append = true;;
      }
      return _vConstValue_10_11;
    }

    private static bool _li_readText = false;
    private static _eSet<FileModeType> _vConstValue_12_11;

    public static _eSet<FileModeType> readText() {
      if (!_li_readText) {
        #line 12 "UsefulFile.pd"
        // _lAppend clones the empty set and adds both values, giving the two-member set {read,
        // text}; adding a value equal to one already present would not grow it.
        _vConstValue_12_11 = new _eSet<FileModeType>()._lAppend(FileModeType.read, FileModeType.text);
        _li_readText = true;;
      }
      return _vConstValue_12_11;
    }

    private static bool _li_createText = false;
    private static _eSet<FileModeType> _vConstValue_13_11;

    public static _eSet<FileModeType> createText() {
      if (!_li_createText) {
        #line 13 "UsefulFile.pd"
        _vConstValue_13_11 = new _eSet<FileModeType>()._lAppend(FileModeType.create, FileModeType.text);
        _li_createText = true;;
      }
      return _vConstValue_13_11;
    }

    private static bool _li_appendText = false;
    private static _eSet<FileModeType> _vConstValue_14_11;

    public static _eSet<FileModeType> appendText() {
      if (!_li_appendText) {
        #line 14 "UsefulFile.pd"
        _vConstValue_14_11 = new _eSet<FileModeType>()._lAppend(FileModeType.append, FileModeType.text);
        _li_appendText = true;;
      }
      return _vConstValue_14_11;
    }
  }
}
