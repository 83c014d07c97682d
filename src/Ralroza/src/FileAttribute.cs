/*
 * Names six attributes a file can carry, including hidden and directory.
 */
namespace Ralroza {
  public enum FileAttribute { read, write, archive, system, hidden, directory }
}
