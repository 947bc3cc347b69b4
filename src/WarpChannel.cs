using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// The connection to the game's server: each request goes out as one JSON line, and a background
/// thread hands each line that comes back to TemplateWarpClient.
/// </summary>
public class WarpChannel
{
    public static WarpChannel Channel = new WarpChannel();

    private TcpClient client;
    private StreamWriter writer;

    /// <summary>The host and port are the caller's setting.</summary>
    public void socket_connect(string host, int port)
    {
        client = new TcpClient(host, port);
        NetworkStream stream = client.GetStream();
        writer = new StreamWriter(stream, new UTF8Encoding(false));
        writer.AutoFlush = true;
        StreamReader reader = new StreamReader(stream, Encoding.UTF8);
        Thread thread = new Thread(() => read(reader));
        thread.IsBackground = true;
        thread.Start();
    }

    public void send(string line)
    {
        writer.WriteLine(line);
    }

    /// <summary>Closes the connection; the reading thread then ends quietly.</summary>
    public void socket_close()
    {
        client.Close();
    }

    private void read(StreamReader reader)
    {
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                TemplateWarpClient._wc.onMessage(line);
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException)
        {
        }
    }
}
