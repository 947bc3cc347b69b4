// Stand-in for the game's server (not the server itself): it listens on 127.0.0.1 at the port on
// its command line, prints each request and each connection's end, and answers from the JSON data
// file on its command line.
// For each request NAME the file lists answers: the Nth request of that NAME on a connection takes
// the Nth answer, the last one repeating; an answer is the messages sent back in order, the reply
// first and any pushes after it. A NAME with no entry gets no answer. It computes nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

int port = int.Parse(args[0]);
JsonNode data = JsonNode.Parse(File.ReadAllText(args[1]));
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    Dictionary<string, int> counts = new Dictionary<string, int>();
    StreamReader reader = new StreamReader(client.GetStream());
    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
    try
    {
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            Console.WriteLine("request: " + line);
            string name = (string)JsonNode.Parse(line)["cmd"];
            if (data[name] is JsonArray answers && answers.Count > 0)
            {
                int n = counts.GetValueOrDefault(name);
                counts[name] = n + 1;
                foreach (JsonNode message in answers[Math.Min(n, answers.Count - 1)].AsArray())
                {
                    writer.WriteLine(message.ToJsonString());
                }
            }
        }
    }
    catch (IOException)
    {
    }
    client.Close();
    Console.WriteLine("connection closed");
}
