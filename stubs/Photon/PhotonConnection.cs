// Stand-in for PUN classic's connection to Photon's cloud (its PhotonPeer): one TCP connection to
// the relay (PhotonServer). A background thread reads frames into a queue that PhotonNetwork
// dispatches on the game's frame loop; ping answers are taken off on the reading thread so GetPing
// measures a real round trip.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

internal sealed class PhotonConnection
{
    // Queued when the relay goes away without this client asking.
    public static readonly byte[] Lost = new byte[0];

    public readonly PhotonSocket socket;
    public readonly ConcurrentQueue<byte[]> incoming = new ConcurrentQueue<byte[]>();
    readonly Thread reader;
    volatile bool closing;
    long pingSent;
    readonly ManualResetEventSlim pong = new ManualResetEventSlim(false);
    int lastPing;

    public PhotonConnection(TcpClient client)
    {
        socket = new PhotonSocket(client);
        reader = new Thread(ReadLoop);
        reader.IsBackground = true;
        reader.Name = "Photon client reader";
        reader.Start();
    }

    public bool Send(byte[] frame)
    {
        return socket.Send(frame);
    }

    public void Close()
    {
        closing = true;
        socket.Close();
    }

    // Sends a ping and waits (up to a second) for the relay's answer; the round trip in ms.
    public int Ping()
    {
        long sent = Stopwatch.GetTimestamp();
        Interlocked.Exchange(ref pingSent, sent);
        pong.Reset();
        PhotonMessage m = new PhotonMessage(PhotonOp.Ping);
        m.w.Write(sent);
        if (!Send(m.ToFrame()))
        {
            return lastPing;
        }
        if (pong.Wait(1000))
        {
            lastPing = (int)Math.Round(Stopwatch.GetElapsedTime(sent).TotalMilliseconds);
        }
        else
        {
            lastPing = 1000;
        }
        return lastPing;
    }

    void ReadLoop()
    {
        try
        {
            while (true)
            {
                byte[] body = PhotonWire.ReadFrame(socket.stream);
                if (body == null)
                {
                    break;
                }
                if (body.Length == 9 && body[0] == PhotonOp.Pong)
                {
                    if (BitConverter.ToInt64(body, 1) == Interlocked.Read(ref pingSent))
                    {
                        pong.Set();
                    }
                    continue;
                }
                incoming.Enqueue(body);
            }
        }
        catch (Exception)
        {
        }
        if (!closing)
        {
            incoming.Enqueue(Lost);
        }
    }
}
