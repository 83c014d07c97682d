/*
 * Result codes for file actions; _eLowLevelSupport returns success, endOfFile, readError,
 * writeError or otherError.
 */
namespace Ralroza {
  public enum FileError {
    success, fileNotFound, directoryNotFound, attribError, permError, createError, deleteError,
    readError, writeError, seekError, endOfFile, fileSpecError, otherError
  }
}
