/*
 * Wraps an IPv4 TCP socket opened either as a client or as a listening server. Each constructor
 * resolves an address, from four bytes or a host name, and calls openTheSocket, which connects or
 * binds and listens and records the outcome in seError. In server mode no data can flow until
 * awaitConnection accepts a client, because getSocket returns only the accepted socket. All reads
 * and writes go through one lazily created NetworkStream. They report an IOException or a closed
 * peer through out values or SocketError results instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Ralroza {
  public sealed class _eSocket : _eAny {
    // constant for the connection backlog of the server socket
    private const int CONN_BACKLOG = 5;

    #region socket state
    // whether this socket has been initialised
    private bool bSocketReady;
    
    // the client side socket. Only valid with smMode == SocketMode.client
    private Socket conn_socket;
    
    // the server connection socket. Only valid with smMode == SocketMode.server
    private Socket serv_socket;

    // stores the error that occurred in the most recent operation
    private SocketError seError;

    // the mode that the socket was opened in
    private SocketMode smMode;
    
    // the details of an incoming connection - only valid after a successful
    // call to awaitConnection
    private Socket msgsock;
    private _eSeq<int> remoteAddress;
    private int remotePort;
    
    /// <summary>
    /// Cached wrapper over getSocket(). awaitConnection resets it to null so the next getStream
    /// wraps the newly accepted socket and not the closed one.
    /// </summary>
    private NetworkStream socketStream;

    /// <summary>
    /// In server mode this returns null until awaitConnection has accepted a client, so every
    /// reader and writer tests for null before using the stream.
    /// </summary>
    private Socket getSocket() {
      if (smMode == SocketMode.client) {
        return conn_socket;
      } else {
        if (msgsock != null)
          return msgsock;
        return null;
      }
    }

    /// <summary>
    /// Creates the stream on first use from whatever getSocket returns then. Callers reach it only
    /// after their null and Connected checks.
    /// </summary>
    private NetworkStream getStream() {
      if (socketStream == null) {
        socketStream = new NetworkStream(getSocket());
      }
      return socketStream;
    }
    #endregion socket state

    #region actions
    
    #region common actions
    // c# interface

    public void read(out _eSeq<byte> rdata, out Boolean res) {
      _eSystem.trace("read");
      Socket sock = getSocket();
      rdata = new _eSeq<byte>();
      if ((sock == null) || !sock.Connected) {
        res = false;
        return;
      }
      try {
        // The buffer is sized to the socket's receive buffer, so one call returns at most that
        // many bytes. Read waits until at least one byte arrives.
        byte[] bBytes = new byte[sock.ReceiveBufferSize];
        Stream stream = getStream();
        int iCount = stream.Read(bBytes, 0, bBytes.Length);
        // Read returns 0 only when the peer has closed the connection, which is reported as
        // failure with empty data.
        if (iCount == 0) {
          res = false;
          return;
        }
        for (int i = 0; i < iCount; ++i)
          rdata = rdata.append(bBytes[i]);
        res = true;
      } catch (IOException) {
        res = false;
      }
    }
    
    public void read_noblock(out _eSeq<byte> rdata, out Boolean res) {
      _eSystem.trace("read_noblock");
      Socket sock = getSocket();
      rdata = new _eSeq<byte>();
      if ((sock == null) || !sock.Connected) {
        res = false;
        return;
      }
      try {
        byte[] bBytes = new byte[sock.ReceiveBufferSize];
        NetworkStream stream = getStream();
        int iCount = 0;
        // When no data is waiting, iCount stays 0 and the result is success with empty data. Only
        // a zero-length Read on available data counts as a closed connection.
        if (stream.DataAvailable) {
          iCount = stream.Read(bBytes, 0, bBytes.Length);
          if (iCount == 0) {
            res = false;
            return;
          }
        }
        for (int i = 0; i < iCount; ++i)
          rdata = rdata.append(bBytes[i]);
        res = true;
      } catch (IOException) {
        res = false;
      }
    }
    
    public void write(_eSeq<byte> wdata, out Boolean res) {
      _eSystem.trace("write");
      // The non-empty check runs only when precondition checking is enabled. With checks off, an
      // empty sequence writes zero bytes and reports true.
      if (_eSystem.enablePre) {
        if (wdata._oHash() <= 0) {
          throw new _xPre("662,50");
        }
      }
      Socket sock = getSocket();
      if ((sock == null) || !sock.Connected) {
        res = false;
        return;
      }
      try {
        byte[] bBytes = new byte[wdata._oHash()];
        for (int i = 0; i < wdata._oHash (); ++i)
          bBytes[i] = wdata._oIndex (i);
        getStream().Write(bBytes, 0, bBytes.Length);
        res = true;
      } catch (IOException) {
        res = false;
      }
    }
    
    /// <summary>
    /// Reads exactly numBytes, looping because Read may return fewer bytes. For 10 bytes, a first
    /// Read of 6 leaves i = 6, and the next call asks for 4 bytes at offset 6. The result is either
    /// an error enum or the byte sequence, and callers tell them apart by type.
    /// </summary>
    public void read(int numBytes, out _eAny res) {
      _eSystem.trace("read");
      if (_eSystem.enablePre) {
        if (numBytes <= 0) {
          throw new _xPre("667,73");
        }
      }
      Socket sock = getSocket();
      byte[] bBytes = new byte[numBytes];
      int i = 0;
      while (i < numBytes) {
        // Connection state is checked again on every pass. On any failure, bytes already received
        // are discarded and only the error is returned.
        if ((sock == null) || !sock.Connected) {
          res = new _eEnum<SocketError>(SocketError.connectionNotOpen);
          return;
        }
        int iCount;
        try {
          Stream stream = getStream();
          iCount = stream.Read(bBytes, i, numBytes - i);
        } catch (IOException) {
          res = new _eEnum<SocketError>(SocketError.ioError);
          return;
        }
        // A zero-byte Read means the peer closed the connection before numBytes arrived, so this
        // reports the same error as a closed socket.
        if (iCount == 0) {
          res = new _eEnum<SocketError>(SocketError.connectionNotOpen);
          return;
        }
        i += iCount;
      }          
      _eSeq<byte> aseq = new _eSeq<byte>();
      for (i = 0; i < numBytes; ++i)
        aseq = aseq.append(bBytes[i]);
      res = aseq;
    }
    
    /// <summary>
    /// Same steps as the Boolean write, but each outcome maps to a SocketError: connectionNotOpen,
    /// ioError or success.
    /// </summary>
    public void write(_eSeq<byte> data, out SocketError res) {
      _eSystem.trace("write");
      if (_eSystem.enablePre) {
        if (data._oHash() <= 0) {
          throw new _xPre("668,61");
        }
      }
      Socket sock = getSocket();
      if ((sock == null) || !sock.Connected) {
        res = SocketError.connectionNotOpen;
        return;
      }
      try {
        byte[] bBytes = new byte[data._oHash()];
        for (int i = 0; i < data._oHash (); ++i)
          bBytes[i] = data._oIndex (i);
        getStream().Write(bBytes, 0, bBytes.Length);
        res = SocketError.success;
      } catch (IOException) {
        res = SocketError.ioError;
      }
    }
  
    /// <summary>
    /// read(1, ...) yields either an error enum, which is passed on, or a one-byte sequence, whose
    /// head is wrapped as a single byte.
    /// </summary>
    public void read(out _eAny res) {
      _eSystem.trace("read");
      _eAny readRes;
      read(1, out readRes);
      if (readRes is _eEnum<SocketError>)
        res = readRes;
      else
        res = (new _eWrapper<byte>(((_eSeq<byte>)readRes).head()));
    }
     
    /// <summary>
    /// Wrapping one byte gives a length-1 sequence, so the non-empty precondition of the sequence
    /// write always holds.
    /// </summary>
    public void write(byte data, out	SocketError res) {
      _eSystem.trace("write");
      write(new _eSeq<byte> (data), out res);
    }
  
    /// <summary>
    /// In a non-server socket this sets wrongType and returns without touching res.value, so
    /// callers should check getLastError.
    /// </summary>
    public void awaitConnection(_eWrapper<Boolean> res) {
      _eSystem.trace("awaitConnection");
      if (smMode != SocketMode.server) {
        seError = SocketError.wrongType;
        return;
      }
      try {
        // Closes any previously accepted client first, so a server talks to at most one client at
        // a time.
        if (msgsock != null) {
          msgsock.Close();
        }
      } catch (IOException) {}
      socketStream = null;
      // Failure values are set before the accept, so every early return below reports ioError and
      // false.
      seError = SocketError.ioError;
      res.value = false;
      if (serv_socket == null)
        return;
      try {
        // Accept blocks until a client connects. A listener closed by closeSocket fails here and
        // takes the failure return.
        msgsock = serv_socket.Accept();
      } catch (SocketException) {
        return;
      } catch (InvalidOperationException) {
        return;
      }
      IPEndPoint endPoint = (IPEndPoint) msgsock.RemoteEndPoint;

      // The listener is InterNetwork, so the endpoint text is dotted-decimal IPv4 and splits into
      // four numbers.
      remoteAddress = RtsGlobals._econvertIPstring(_eSystem._lString(endPoint.Address.ToString()));
      remotePort = endPoint.Port;
      
      seError = SocketError.success;
      res.value = true;
    }
  
    public _eSeq<int> getRemoteAddress() {
      _eSystem.trace("getRemoteAddress");
      return remoteAddress;
    }
  
    public int getRemotePort() {
      _eSystem.trace("getRemotePort");
      return remotePort;
    }
    #endregion common actions

    // Ralroza interface

    public SocketError getLastError() {
      // Only the constructors, openTheSocket and awaitConnection update seError; the read and
      // write methods report through their own outputs and leave it unchanged.
      _eSystem.trace("getLastError");
      return seError;
    }
  
    /// <summary>
    /// In server mode this closes both the accepted client and the listener. The fields are not
    /// cleared, and res.value becomes false only when closing throws an IOException.
    /// </summary>
    public void closeSocket(_eWrapper<Boolean> res) {
      _eSystem.trace("closeSocket");
      try {
        if (smMode == SocketMode.client) {
          conn_socket?.Close();
        } else {
          if (msgsock != null) {
            msgsock.Close();
          }
          serv_socket?.Close();
        }
        res.value = true;
      } catch (IOException) {
        res.value = false;
      }
    }


    /// <summary>
    /// On failure this returns with bSocketReady still false and seError set to initError or
    /// ioError, and the partly set-up Socket object stays in its field.
    /// </summary>
    private void openTheSocket(IPAddress addr, int portNumber,
                               SocketMode sktMode) {
      if (sktMode == SocketMode.client) {
        try {
          conn_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
          conn_socket.Connect(new IPEndPoint(addr, portNumber));
        } catch (UnauthorizedAccessException) {
          seError = SocketError.initError;
          return;
        } catch (SocketException) {
          seError = SocketError.ioError;
          return;
        }
      } else {
        try {
          serv_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
          serv_socket.Bind(new IPEndPoint(addr, portNumber));
          // Up to CONN_BACKLOG (5) pending connections queue before awaitConnection accepts them.
          serv_socket.Listen(CONN_BACKLOG);
        } catch (UnauthorizedAccessException) {
          seError = SocketError.initError;
          return;
        } catch (SocketException) {
          seError = SocketError.ioError;
          return;
        }
      }
      seError = SocketError.success;
      bSocketReady = true;
    }

    #endregion actions

    #region Ralroza initialisation

    /** Constructs a new socket object with the specified IP address and port
        number. The mode can be either connect or listen, where connect is
        used for a client and listen is used for a server.
        */
    public _eSocket(_eSeq<byte> ipAddress, int portNumber,
                    SocketMode sktMode) {
      _eSystem.trace("build");
      // The check runs only below the nesting limit. An _xCannotEvaluate raised while checking is
      // swallowed, so the constructor carries on as if the check had passed.
      if (_eSystem.enablePre) {
        if (_eSystem.currentCheckNesting <= _eSystem.maxCheckNesting) {
          ++_eSystem.currentCheckNesting;
          try {
            if (ipAddress._oHash() != 4) {
              throw new _xPre("Main.pd:47,24");
            }
          } catch (_xCannotEvaluate) {
          }
          --_eSystem.currentCheckNesting;
        }
      }
      smMode = sktMode;
      bSocketReady = false;
      msgsock = null;
      IPAddress addr;
      byte[] bAddress = new byte[4];
      // The four bytes are used in the order given, so 127, 0, 0, 1 becomes 127.0.0.1.
      for (int i = 0; i < 4; ++ i)
        bAddress[i] = ipAddress._oIndex (i);
      addr = new IPAddress(bAddress);
      openTheSocket(addr, portNumber, sktMode);
    }

    public _eSocket(_eSeq<char> hostName, int portNumber,
                    SocketMode sktMode) {
      _eSystem.trace("build");
      if (_eSystem.enablePre) {
        if (_eSystem.currentCheckNesting <= _eSystem.maxCheckNesting) {
          ++_eSystem.currentCheckNesting;
          try {
            if (0 >= hostName._oHash()) {
              throw new _xPre("Main.pd:52,23");
            }
          } catch (_xCannotEvaluate) {
          }
          --_eSystem.currentCheckNesting;
        }
      }
      smMode = sktMode;
      bSocketReady = false;
      msgsock = null;
      System.Net.IPAddress addr = null;
      try {
        // The first InterNetwork address returned by DNS is used. A host with only IPv6 addresses
        // ends with addr null and unknownHost.
        IPAddress[] addresses = Dns.GetHostAddresses(_eSystem._lCsharpstring(hostName));
        foreach (IPAddress address in addresses) {
          if (address.AddressFamily == AddressFamily.InterNetwork) {
            addr = address;
            break;
          }
        }
      } catch (SocketException) {
        // On unknownHost no socket is created, so every later read or write fails its null check.
        seError = SocketError.unknownHost;
        return;
      }
      if (addr == null) {
        seError = SocketError.unknownHost;
        return;
      }
      openTheSocket(addr, portNumber, sktMode);
    }


    #endregion Ralroza initialisation
 #region equality
    /// <summary>
    /// Sockets and the remote address are compared by reference and the scalar fields by value; the
    /// cached stream is not compared.
    /// </summary>
    public bool _lEqual(_eSocket _vArg_11_1) {
      _eSystem.trace("=");
      if ((object)this == (object)_vArg_11_1)
      {
        return true;
      }
      else
      {
      return (
        (
          bSocketReady == _vArg_11_1.bSocketReady )
        && ((object) conn_socket == (object) _vArg_11_1.conn_socket)
        && ((object) serv_socket == (object) _vArg_11_1.serv_socket)
        && ( seError == _vArg_11_1.seError )
        && ( smMode == _vArg_11_1.smMode )
        && ((object) msgsock == (object) _vArg_11_1.msgsock)
        && ((object) remoteAddress == (object) _vArg_11_1.remoteAddress)
        && ( remotePort == _vArg_11_1.remotePort ));
      }
    }
    
    /// <summary>
    /// Requires the exact runtime type before comparing field by field with _lEqual.
    /// </summary>
    public override bool Equals(System.Object _lArg) {
    return (((_lArg == this) || (((_lArg != null) && ((_lArg.GetType() == typeof(_eSocket))) && _lEqual((_eSocket)(_lArg))))));
    }
    #endregion equality
  }
}
