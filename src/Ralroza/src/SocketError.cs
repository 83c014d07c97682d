namespace Ralroza {
  // Inside namespace Ralroza this stands before System.Net.Sockets.SocketError
  public enum SocketError { success, connectionNotOpen, ioError, wrongType, initError, unknownHost }
}
