using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GServer
{
    /// <summary>
    /// A TCP connection that carries GCommandPackets. A background thread reads the packets and
    /// hands each command to the OnTCPClientRead handlers when there are any, else to
    /// GCommands.ExecuteCommand. Serves both sides: Connect on the client, the socket constructor
    /// and Start for a socket a listener accepted.
    /// </summary>
    public class GTCPClient : IGConnection
    {
        private Socket socket;
        private NetworkStream stream;
        private readonly object sendLocker = new object();
        private GCommandPacket packet = new GCommandPacket();
        private int closed;

        public event OnTCPClientConnectEvent OnTCPClientConnect;
        public event OnTCPClientDisconnectEvent OnTCPClientDisconnect;
        public event OnTCPClientReadEvent OnTCPClientRead;
        public event OnTCPClientSendEvent OnTCPClientSend;

        public object User { get; set; }
        public object Tag { get; set; }
        public UIN ID { get; set; }
        public UIN UserID { get; set; }
        public UIN ObjectID { get; set; }
        public bool Logined { get; set; }
        public int ConnectTick { get; set; }
        public string Name { get; set; }
        public int Status { get; set; }
        public int Level { get; set; }
        public string PeerIP { get; private set; }
        public int PeerPort { get; private set; }
        public string RemoteIP { get { return PeerIP; } }
        public int RemotePort { get { return PeerPort; } }

        public GClientType ClientType
        {
            get { return GClientType.ClientTcp; }
        }

        public bool Connected
        {
            get { return Status == GConstSocket.TCP_USED; }
        }

        public GTCPClient()
        {
            ID = UIN.NewUin;
            UserID = UIN.EmptyUin;
            ObjectID = UIN.EmptyUin;
            Status = GConstSocket.TCP_CLOSED;
        }

        /// <summary>
        /// Wraps a socket accepted by a listener; call Start after attaching the events.
        /// </summary>
        public GTCPClient(Socket accepted) : this()
        {
            socket = accepted;
        }

        /// <summary>
        /// Connects and starts; false (and the error logged) when the connection fails.
        /// </summary>
        public bool Connect(string host, int port)
        {
            try
            {
                TcpClient tcp = new TcpClient();
                tcp.Connect(host, port);
                socket = tcp.Client;
            }
            catch (Exception ex)
            {
                GError.AddError("GTCPClient.Connect " + host + ":" + port + " " + ex.Message);
                return false;
            }
            Start();
            return true;
        }

        /// <summary>
        /// Raises OnTCPClientConnect and starts the receive thread.
        /// </summary>
        public void Start()
        {
            stream = new NetworkStream(socket, true);
            IPEndPoint ep = (IPEndPoint)socket.RemoteEndPoint;
            PeerIP = ep.Address.ToString();
            PeerPort = ep.Port;
            ConnectTick = Environment.TickCount;
            Status = GConstSocket.TCP_USED;
            closed = 0;
            if (OnTCPClientConnect != null)
            {
                OnTCPClientConnect(this);
            }
            new Thread(receive) { IsBackground = true, Name = "GTCPClient " + PeerIP + ":" + PeerPort }.Start();
        }

        /// <summary>
        /// Closes the connection; OnTCPClientDisconnect is raised once.
        /// </summary>
        public void Close()
        {
            if (Interlocked.Exchange(ref closed, 1) == 1 || socket == null)
            {
                return;
            }
            Status = GConstSocket.TCP_CLOSED;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                // Already closed by the peer.
            }
            socket.Close();
            if (OnTCPClientDisconnect != null)
            {
                OnTCPClientDisconnect(this);
            }
        }

        /// <summary>
        /// Sends the command alone in a packet (binary form). The parameters are not used.
        /// </summary>
        public void SendCommand(IGCommand com, params object[] parameters)
        {
            SendData(com.Build(), parameters);
        }

        /// <summary>
        /// Sends one command's bytes alone in a packet.
        /// </summary>
        public void SendData(byte[] data, params object[] parameters)
        {
            GCommandPacket p = new GCommandPacket();
            p.Commands.Add(data);
            SendPacket(p);
        }

        /// <summary>
        /// A failed send is logged and closes the connection.
        /// </summary>
        public void SendPacket(GCommandPacket p)
        {
            byte[] data = p.ToArray();
            try
            {
                lock (sendLocker)
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            catch (Exception ex)
            {
                GError.AddError("GTCPClient.SendPacket " + ex.Message);
                Close();
                return;
            }
            if (OnTCPClientSend != null)
            {
                OnTCPClientSend(this);
            }
        }

        /// <summary>
        /// Sends the commands collected with AddPacket.
        /// </summary>
        public void SendPacket()
        {
            GCommandPacket p;
            lock (sendLocker)
            {
                p = packet;
                packet = new GCommandPacket();
            }
            SendPacket(p);
        }

        public void AddPacket(IGCommand com, params object[] parameters)
        {
            lock (sendLocker)
            {
                packet.Add(com);
            }
        }

        private bool readFull(byte[] buf)
        {
            for (int n = 0, r; n < buf.Length; n += r)
            {
                if ((r = stream.Read(buf, n, buf.Length - n)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void receive()
        {
            byte[] head = new byte[4];
            try
            {
                while (readFull(head))
                {
                    byte[] body = new byte[BitConverter.ToInt32(head, 0)];
                    if (!readFull(body))
                    {
                        break;
                    }
                    for (int pos = 0; pos < body.Length; )
                    {
                        byte[] com = new byte[BitConverter.ToInt32(body, pos)];
                        Array.Copy(body, pos + 4, com, 0, com.Length);
                        pos += 4 + com.Length;
                        dispatch(com);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Connected)
                {
                    GError.AddError("GTCPClient read " + ex.Message);
                }
            }
            Close();
        }

        private void dispatch(byte[] com)
        {
            try
            {
                OnTCPClientReadEvent read = OnTCPClientRead;
                if (read != null)
                {
                    read(this, com);
                }
                else
                {
                    GCommands.ExecuteCommand(this, com);
                }
            }
            catch (Exception ex)
            {
                GError.AddError("GTCPClient command " + ex.Message);
            }
        }
    }
}
