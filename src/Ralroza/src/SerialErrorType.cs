/*
 * Kinds of storing failure that a SerialError carries in its type field.
 */
namespace Ralroza {
  public enum SerialErrorType { streamError, userVersionError, systemVersionError, unspecifiedError, writeError, missingType }
}
