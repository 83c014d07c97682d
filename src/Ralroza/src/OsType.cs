/*
 * Names the operating systems told apart, with unknown for any other.
 */
namespace Ralroza {
  public enum OsType { windows95, windowsNT, linux, unknown }
}
