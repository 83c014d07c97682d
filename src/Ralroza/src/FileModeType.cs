/*
 * Names the modes a file can be opened in: read, create, append, text.
 */
namespace Ralroza {
  public enum FileModeType { read, create, append, text }
}
