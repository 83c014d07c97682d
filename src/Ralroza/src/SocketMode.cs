/*
 * Whether a socket acts as the client end or the server end.
 */
namespace Ralroza {
  public enum SocketMode { client, server }
}
