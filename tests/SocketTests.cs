/*
 * Exercises _eSocket over loopback: a server accepting clients one after another, the byte and
 * sequence forms of read and write, and the error values returned where no connection can be made.
 * Environment.open hands back either an _eSocket or an _eEnum<SocketError> through its out value.
 * Clients run on a task while the test thread acts as the server, because awaitConnection and read
 * block until the other side acts.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Ralroza;
using Xunit;
using static Support;
using Environment = Ralroza.Environment;
using SocketError = Ralroza.SocketError;

public class SocketTests {
  readonly Environment env = new Environment("/opt/app/program");
  readonly _eSeq<byte> loopback = new _eSeq<byte>()._lAppend(127, 0, 0, 1);

  /// <summary>
  /// Binding to port 0 lets the operating system pick an unused port. The listener is stopped at
  /// once so the test can bind that port itself.
  /// </summary>
  static int FreePort() {
    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    listener.Start();
    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
    listener.Stop();
    return port;
  }

  _eSocket Open(_eSeq<byte> address, int port, SocketMode mode) {
    _eAny s;
    env.open(address, port, mode, out s);
    return (_eSocket)s;
  }

  [Fact]
  public void AServerAnswersTwoClientsInTurn() {
    int port = FreePort();
    _eSocket server = Open(loopback, port, SocketMode.server);
    // Each client connects by host name, sends k, 10 and 20, reads back one byte and closes before
    // the next one starts.
    Task<string> clients = Task.Run(() => {
      string answers = "";
      for (byte k = 1; k <= 2; k++) {
        _eAny c;
        env.open(Str("localhost"), port, SocketMode.client, out c);
        _eSocket client = (_eSocket)c;
        SocketError err;
        client.write(new _eSeq<byte>()._lAppend(k, 10, 20), out err);
        _eAny answer;
        client.read(out answer);
        answers += ((_eWrapper<byte>)answer).value + ";";
        client.closeSocket(new _eWrapper<bool>());
      }
      return answers;
    });
    for (byte k = 1; k <= 2; k++) {
      _eWrapper<bool> ok = new _eWrapper<bool>();
      // awaitConnection blocks until the next client connects and reports success through the
      // wrapper.
      server.awaitConnection(ok);
      Assert.True(ok.value);
      Assert.Equal(SocketError.success, server.getLastError());
      Assert.Equal(new[] { 127, 0, 0, 1 }, List(server.getRemoteAddress()));
      // The system picks the client's port, so it differs from the listening port.
      Assert.NotEqual(port, server.getRemotePort());
      _eAny got;
      server.read(3, out got);
      Assert.True(new _eSeq<byte>()._lAppend(k, 10, 20).Equals(got));
      SocketError err;
      server.write((byte)(k * 7), out err);
      Assert.Equal(SocketError.success, err);
      // The read runs on a task with a ten-second wait, so a read that blocks after the client has
      // closed fails the test instead of hanging it.
      Task<_eAny> afterClose = Task.Run(() => { _eAny res; server.read(1, out res); return res; });
      Assert.True(afterClose.Wait(10000), "a read after the peer closed never returned");
      Assert.Equal(new _eEnum<SocketError>(SocketError.connectionNotOpen), afterClose.Result);
    }
    // The server answered k times 7, giving 7 and 14.
    Assert.Equal("7;14;", clients.Result);
    _eWrapper<bool> closed = new _eWrapper<bool>();
    server.closeSocket(closed);
    Assert.True(closed.value);
  }

  [Fact]
  public void TheOtherReadAndWriteForms() {
    int port = FreePort();
    _eSocket server = Open(loopback, port, SocketMode.server);
    Task<_eSocket> connecting = Task.Run(() => Open(loopback, port, SocketMode.client));
    server.awaitConnection(new _eWrapper<bool>());
    _eSocket client = connecting.Result;
    _eSeq<byte> data;
    bool ok;
    // With nothing sent yet, the non-blocking read succeeds with an empty sequence.
    server.read_noblock(out data, out ok);
    Assert.True(ok);
    Assert.Equal(0, data._oHash());
    client.write(new _eSeq<byte>()._lAppend(1, 2, 3), out ok);
    Assert.True(ok);
    server.read(out data, out ok);
    // One read may return only part of what was written, so reads are joined until three bytes
    // have arrived.
    while (data._oHash() < 3) {
      _eSeq<byte> more;
      server.read(out more, out ok);
      data = data._oPlusPlus(more);
    }
    Assert.True(data.Equals(new _eSeq<byte>()._lAppend(1, 2, 3)));
    client.closeSocket(new _eWrapper<bool>());
    // Once the peer has closed, reads report failure through ok, and a write on the closed socket
    // gives connectionNotOpen.
    server.read(out data, out ok);
    Assert.False(ok);
    server.closeSocket(new _eWrapper<bool>());
    client.read(out data, out ok);
    Assert.False(ok);
    SocketError err;
    client.write((byte)1, out err);
    Assert.Equal(SocketError.connectionNotOpen, err);
  }

  [Fact]
  public void OpeningGivesAnErrorValueWhereItCannotConnect() {
    int port = FreePort();
    _eAny s;
    // Nothing listens on the free port, so connecting gives ioError. A name under .invalid cannot
    // resolve and gives unknownHost.
    env.open(loopback, port, SocketMode.client, out s);
    Assert.Equal(new _eEnum<SocketError>(SocketError.ioError), s);
    env.open(Str("no-such-host.invalid"), port, SocketMode.client, out s);
    Assert.Equal(new _eEnum<SocketError>(SocketError.unknownHost), s);
    _eSocket server = Open(loopback, port, SocketMode.server);
    // A second server on a port already in use gives ioError.
    env.open(loopback, port, SocketMode.server, out s);
    Assert.Equal(new _eEnum<SocketError>(SocketError.ioError), s);
    _eSocket client = Open(loopback, port, SocketMode.client);
    // awaitConnection on a client socket fails and records wrongType as the last error.
    client.awaitConnection(new _eWrapper<bool>());
    Assert.Equal(SocketError.wrongType, client.getLastError());
    server.closeSocket(new _eWrapper<bool>());
    client.closeSocket(new _eWrapper<bool>());
    // Built directly with an unresolvable host, the socket still exists: accepting fails, yet
    // closing it reports success.
    _eSocket unresolved = new _eSocket(Str("no-such-host.invalid"), port, SocketMode.server);
    _eWrapper<bool> res = new _eWrapper<bool>();
    unresolved.awaitConnection(res);
    Assert.False(res.value);
    unresolved.closeSocket(res);
    Assert.True(res.value);
  }
}
