/*
 * Stand-in for the vehicle server that 002_MobileClientRAWTest connects to; the real server can't
 * be had here. It listens on port 80 of this machine, reads the client's request lines up to the
 * empty line and takes the client ID from the arid line. A known ID gets a status line, one header
 * line, an empty line and the content ok, then every vehicle record, then a ping every few seconds
 * while the connection lasts. Each content goes out as a length line followed by the content line.
 * An unknown ID gets the content err and the connection ends.
 * Start: mono VehicleServer.exe <known client IDs, comma-separated> [records file, one record a line]
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VehicleServer
{
    public class Program
    {
        const int PORT = 80;
        const int PING_INTERVAL_MS = 5000;

        static string[] knownIds;
        static string[] records;

        static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Aufruf: VehicleServer.exe <ClientIds, durch Komma getrennt> [Datei mit einem Datensatz je Zeile]");
                return;
            }

            knownIds = args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string recordsPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "records.txt");
            records = File.ReadAllLines(recordsPath).Where(line => line.Length > 0).ToArray();

            TcpListener listener = new TcpListener(IPAddress.Loopback, PORT);
            // A restarted stand-in can listen again while closed connections still wait on the port.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            Console.WriteLine("Lausche auf Port {0} mit {1} Datensätzen.", PORT, records.Length);

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };

                    string id = null;
                    string line;
                    while (!String.IsNullOrEmpty(line = reader.ReadLine()))
                    {
                        if (line.StartsWith("arid:"))
                        {
                            id = line.Substring(5).Trim();
                        }
                    }

                    bool known = knownIds.Contains(id);
                    Console.WriteLine("Anfrage für ClientId \"{0}\": {1}", id, known ? "ok" : "err");

                    writer.WriteLine("HTTP/1.1 200 OK");
                    writer.WriteLine("Content-Type: text/plain");
                    writer.WriteLine();
                    WriteContent(writer, known ? "ok" : "err");

                    if (known)
                    {
                        foreach (string record in records)
                        {
                            WriteContent(writer, record);
                        }

                        while (true)
                        {
                            Thread.Sleep(PING_INTERVAL_MS);
                            WriteContent(writer, "ping");
                        }
                    }
                }
            }
            catch (IOException)
            {
                Console.WriteLine("Verbindung beendet.");
            }
        }

        static void WriteContent(StreamWriter writer, string content)
        {
            writer.WriteLine(content.Length);
            writer.WriteLine(content);
        }
    }
}
