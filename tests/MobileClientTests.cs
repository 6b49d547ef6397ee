/*
 * Tests MobileClient against a local vehicle server process and against a raw TcpListener on port
 * 80, and also tests QueueLogger and the built console program. Connect attaches handlers that
 * push events into concurrent queues. WaitFor then polls those queues, with a 20-second limit,
 * while the client's own threads fill them. Every test that starts a server stops it in a finally
 * block so the port is free for the next test. RunProgram drives the real executable through a
 * pseudo-terminal by matching printed text and typing answers.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MobileClientRAWTest.Classes;
using PelviVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs MobileClient and the built program against the stand-in vehicle server from stubs/,
    /// which listens on port 80 (root) of this machine.
    /// </summary>
    public class MobileClientTests
    {
        static readonly string BinDirectory = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Read once when the type loads; blank lines are dropped so the count matches the cars a
        /// client receives, and the tests compare them in this order.
        /// </summary>
        static readonly string[] Records = File.ReadAllLines(Path.Combine(BinDirectory, "records.txt")).Where(line => line.Length > 0).ToArray();

        static Process StartVehicleServer()
        {
            // Mono runs the executable, and the path is quoted so spaces in the bin directory
            // survive; output is redirected so the readiness line can be read.
            Process server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(BinDirectory, "VehicleServer.exe") + "\" 42")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server prints its first line, so no client connects before the
            // server is listening.
            Assert.StartsWith("Lausche auf Port 80", server.StandardOutput.ReadLine());
            return server;
        }

        static void Stop(Process process)
        {
            // WaitForExit after Kill makes sure the process has ended before the caller goes on,
            // for example before the next test binds port 80.
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        static void WaitFor(Func<bool> condition, string what)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                // Checked every 50 ms, so a condition that never holds fails the test after about
                // 400 polls.
                Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(20), "Nicht eingetreten: " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>Creates the client as Program does, with its handlers, against localhost.</summary>
        static MobileClient Connect(string id, bool raiseDataRecivedMessageOnce, ConcurrentQueue<string> messages, ConcurrentQueue<string> cars, ConcurrentQueue<Exception> exceptions)
        {
            // All handlers are attached before StartThread, so no event raised by the client's
            // thread is missed.
            MobileClient mobileClient = new MobileClient(id, new Version(2, 92), "localhost", true, raiseDataRecivedMessageOnce);
            // The message text is carried by the sender, not by the event arguments.
            mobileClient.MessageRecived += (sender, e) => messages.Enqueue(sender.ToString());
            // The handler takes the car string by ref, as the delegate type requires, and queues
            // its value.
            mobileClient.CarReceived += (ref string c) => cars.Enqueue(c);
            mobileClient.ClientException += ex => exceptions.Enqueue(ex);
            mobileClient.StartThread();
            return mobileClient;
        }

        static int Count(ConcurrentQueue<string> messages, string message)
        {
            // Counts exact matches only, so a message with extra text is not counted.
            return messages.Count(m => m == message);
        }

        /// <summary>
        /// With false, "Länge des Contents valide." is expected three times; with true, it is
        /// expected once, for the first record only.
        /// </summary>
        [Theory]
        [InlineData(false, 3)]
        [InlineData(true, 1)]
        public void AKnownIdReceivesEveryRecordAndTracesEveryOrOnlyTheFirst(bool raiseDataRecivedMessageOnce, int tracedRecords)
        {
            Process server = StartVehicleServer();
            ConcurrentQueue<string> messages = new ConcurrentQueue<string>(), cars = new ConcurrentQueue<string>();
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            try
            {
                // The client is disposed at the end of the using block, before the finally block
                // stops the server.
                using (Connect("42", raiseDataRecivedMessageOnce, messages, cars, exceptions))
                {
                    WaitFor(() => cars.Count == Records.Length, "alle Datensätze");
                    // Compares contents and order against records.txt, not just the count.
                    Assert.Equal(Records, cars.ToArray());
                    Assert.Contains("Antwort \"ok\" lese als nächstes Datensätze...", messages);
                    Assert.Equal(tracedRecords, Count(messages, "Länge des Contents valide."));
                    Assert.Empty(exceptions);
                }
            }
            finally
            {
                Stop(server);
            }
        }

        [Fact]
        public void AnUnknownIdRaisesClientExceptionWithAnIDException()
        {
            Process server = StartVehicleServer();
            ConcurrentQueue<string> messages = new ConcurrentQueue<string>(), cars = new ConcurrentQueue<string>();
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            try
            {
                using (Connect("7", false, messages, cars, exceptions))
                {
                    WaitFor(() => exceptions.Count > 0, "ClientException");
                    // Single also fails if more than one exception arrived by the time this runs.
                    Assert.IsType<IDException>(exceptions.Single());
                    Assert.Empty(cars);
                }
            }
            finally
            {
                Stop(server);
            }
        }

        [Fact]
        public void WithTheServerGoneTheClientReportsAndReconnectsUntilDisposed()
        {
            Process server = StartVehicleServer();
            ConcurrentQueue<string> messages = new ConcurrentQueue<string>(), cars = new ConcurrentQueue<string>();
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            // Created outside a using block because the client must outlive the server and be
            // disposed only in finally.
            MobileClient mobileClient = Connect("42", true, messages, cars, exceptions);
            try
            {
                WaitFor(() => cars.Count == Records.Length, "alle Datensätze");
                Stop(server);

                // Two exceptions and two reconnect messages show that the client retries in a
                // loop, not only once.
                WaitFor(() => exceptions.Count >= 2, "zwei ClientExceptions");
                Assert.True(Count(messages, "Versuche den Thread neu zu starten (Reconnect)...") >= 2);
            }
            finally
            {
                mobileClient.Dispose();
                Stop(server);
            }

            // A thread asleep before its reconnect at the time of Dispose starts no new one.
            int started = Count(messages, "Thread wird gestartet...");
            // This message shows that a thread which was sleeping before its reconnect checked the
            // disposed state; the 2.5-second pause then leaves time for any late start to show up
            // in the count.
            WaitFor(() => messages.Contains("Thread wird NICHT neugestartet, weil der MobileClient disposed wird!"), "kein Reconnect nach Dispose");
            Thread.Sleep(2500);
            Assert.Equal(started, Count(messages, "Thread wird gestartet..."));
        }

        [Fact]
        public void AFailedConnectionIsClosedBeforeTheReconnect()
        {
            // A raw listener takes the server's place so the test controls exactly what the client
            // reads.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 80);
            // ReuseAddress lets the bind succeed even if an earlier test's server socket on port
            // 80 is still lingering.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            ConcurrentQueue<string> messages = new ConcurrentQueue<string>(), cars = new ConcurrentQueue<string>();
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            MobileClient mobileClient = Connect("42", false, messages, cars, exceptions);
            try
            {
                // Pending turns true once the client's connection attempt is queued, so
                // AcceptSocket does not block.
                WaitFor(listener.Pending, "Verbindung");
                using (Socket first = listener.AcceptSocket())
                {
                    // The reply ends after its headers, so reading the answer fails.
                    first.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n\r\n"));
                    // Closing the sending side tells the client that the reply ends here.
                    first.Shutdown(SocketShutdown.Send);
                    // With a timeout, Receive throws instead of hanging if the client never closes
                    // its end.
                    first.ReceiveTimeout = 5000;
                    // Reads the request, then the end that the client's close sends.
                    while (first.Receive(new byte[1024]) > 0)
                    {
                    }
                }
                // A second start message shows that the client reconnected after the failed read.
                WaitFor(() => Count(messages, "Thread wird gestartet...") >= 2, "Reconnect");
            }
            finally
            {
                mobileClient.Dispose();
                listener.Stop();
            }
        }

        [Fact]
        public void TheLoggerWritesWhatIsStillQueuedAtStop()
        {
            string logPath = Path.Combine(BinDirectory, "QueueLogger.txt");
            File.Delete(logPath);
            QueueLogger logger = new QueueLogger(logPath);
            // All 1000 entries are queued before Start, and Stop follows at once, so the test
            // checks that entries still queued at Stop are written.
            for (int i = 0; i < 1000; i++)
            {
                logger.AddToQueue("Eintrag " + i);
            }
            logger.Start();
            logger.Stop();

            WaitFor(() =>
            {
                if (!File.Exists(logPath))
                {
                    return false;
                }
                // FileShare.ReadWrite lets the file be read while the logger may still hold it
                // open for writing.
                using (StreamReader reader = new StreamReader(new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return reader.ReadToEnd().Contains("-Ende-");
                }
            }, "Ende");
            // The last entry must be followed directly by a line break and the dash line of the
            // end marker, so nothing after entry 999 is lost or reordered.
            Assert.Contains("]: Eintrag 999" + Environment.NewLine + "-", File.ReadAllText(logPath));
        }

        /// <summary>
        /// Runs the built program in a terminal, as a user does (Console.ReadKey needs one), and
        /// answers each expected text with the given input.
        /// </summary>
        static string RunProgram(string lang, string arguments, params string[] expectedAndInput)
        {
            // "script -qec" runs the command in a pseudo-terminal, stays quiet, passes on the
            // child's exit code and writes its transcript to /dev/null; the exe path is
            // single-quoted inside the double-quoted command.
            ProcessStartInfo startInfo = new ProcessStartInfo("script", "-qec \"mono '" + Path.Combine(BinDirectory, "MobileClientRAWTest.exe") + "' " + arguments + "\" /dev/null")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // LANG sets the program's culture, which changes the short date used in the log file
            // name.
            startInfo.EnvironmentVariables["LANG"] = lang;
            startInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            startInfo.EnvironmentVariables["TERM"] = "xterm";

            StringBuilder output = new StringBuilder();
            using (Process program = Process.Start(startInfo))
            {
                // Read by character: the prompts end without a line break.
                new Thread(() =>
                {
                    int c;
                    // Read returns -1 when the stream ends, which ends the thread.
                    while ((c = program.StandardOutput.Read()) >= 0)
                    {
                        // Locked because the test thread reads the builder at the same time.
                        lock (output) { output.Append((char)c); }
                    }
                }) { IsBackground = true }.Start();
                try
                {
                    // Even entries are texts to wait for and odd entries are what to type; for
                    // example, "Bitte ClientId eingeben" followed by "42\r" waits for the prompt
                    // and then enters 42.
                    for (int i = 0; i < expectedAndInput.Length; i += 2)
                    {
                        WaitFor(() => { lock (output) { return output.ToString().Contains(expectedAndInput[i]); } }, expectedAndInput[i]);
                        // Gives the program time to move from printing the prompt to waiting for
                        // input.
                        Thread.Sleep(300);
                        program.StandardInput.Write(expectedAndInput[i + 1]);
                        program.StandardInput.Flush();
                    }
                    Assert.True(program.WaitForExit(20000), "Das Programm endete nicht.");
                }
                finally
                {
                    // Kills the terminal if it is still running, for example after a failed wait.
                    Stop(program);
                }
            }
            lock (output)
            {
                return output.ToString();
            }
        }

        [Fact]
        public void ProgramTakesItsChoicesFromArgumentsOrPromptsAndLogsFromStartToEnde()
        {
            // An empty id makes the program print its refusal and wait for a key; the client is
            // never instantiated.
            string output = RunProgram("de_DE.UTF-8", "", "Bitte ClientId eingeben", "\r", "Mehrere Fahrzeuge ausgeben", "\r", "Keine ClientID, keine Kekse!", "x");
            Assert.DoesNotContain("Instanziiere den mobile-Client", output);

            // A German short date in the form dd.MM.yyyy; the file is deleted first, so the checks
            // below see only this run.
            string logPath = Path.Combine(BinDirectory, DateTime.Now.ToString("d", new CultureInfo("de-DE")) + " Log.txt");
            File.Delete(logPath);
            Process server = StartVehicleServer();
            try
            {
                // "j" chooses many vehicles, so the program runs until the last record appears;
                // then one key stops it, and another exits after the logger is disposed.
                output = RunProgram("de_DE.UTF-8", "", "Bitte ClientId eingeben", "42\r", "Mehrere Fahrzeuge ausgeben", "j\r", Records.Last(), "x", "Logger disposed.", "x");
                Assert.Contains("ClientID: 42", output);
                Assert.Contains("Nur ein Fahrzeug zeigen: False", output);
                Assert.Contains("Thread disposed.", output);

                string log = File.ReadAllText(logPath);
                Assert.Contains("-Start-", log);
                Assert.Contains("Systeminformationen:", log);
                Assert.Contains("ClientID: 42", log);
                // The log must end with "Ende" followed by 46 dashes and a line break, so nothing
                // is written after the end line.
                Assert.EndsWith("Ende" + new string('-', 46) + Environment.NewLine, log);

                // The id=42 argument skips the id prompt; "n" chooses one vehicle, so the test
                // waits only for the first record.
                output = RunProgram("de_DE.UTF-8", "id=42", "Mehrere Fahrzeuge ausgeben", "n\r", Records.First(), "x", "Logger disposed.", "x");
                Assert.DoesNotContain("Bitte ClientId eingeben", output);
                Assert.Contains("Nur ein Fahrzeug zeigen: True", output);

                // A short date with slashes still names one file beside the exe.
                logPath = Path.Combine(BinDirectory, DateTime.Now.ToString("d", new CultureInfo("en-US")).Replace('/', '-') + " Log.txt");
                File.Delete(logPath);
                // With both choices given as arguments, there is no prompt; the empty input only
                // syncs the test with the printed setting.
                output = RunProgram("en_US.UTF-8", "id=42 many", "Nur ein Fahrzeug zeigen: False", "", Records.Last(), "x", "Logger disposed.", "x");
                Assert.DoesNotContain("Mehrere Fahrzeuge ausgeben", output);
                Assert.Contains("ClientID: 42", File.ReadAllText(logPath));
            }
            finally
            {
                Stop(server);
            }
        }
    }
}
