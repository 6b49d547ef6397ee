/*
 * Connects to a tracking server on a background thread, sends a hand-written HTTP-style GET
 * request with custom headers and reads the reply line by line. After the response headers it
 * expects a length line and a content line. An ok answer leads into a loop that reads further
 * length and content pairs and passes long content lines to CarReceived. Progress is reported
 * through MessageRecived with the text as sender. An exception on that path, unless the client is
 * disposed, closes the connection, starts a fresh connection thread after one second and also goes
 * to ClientException.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;

using MobileClientRAWTest.DataModels;

namespace PelviVel
{
    public class MobileClient : IDisposable
    {
        public delegate void CarReceivedEventHandler(ref string c);
        public delegate void ClientExceptionEventHandler(Exception ex);

        public event CarReceivedEventHandler CarReceived;
        public event ClientExceptionEventHandler ClientException;
        public event EventHandler MessageRecived;

        /// <summary>
        /// Receive timeout in milliseconds. A read that waits longer throws, which sends the thread
        /// into the reconnect path.
        /// </summary>
        const int TIME_OUT_MS = 20000;
        const int PORT = 80;

        private string myID = "";
        private Version myVersion = null;
        private string myHost = "";
        /// <summary>
        /// myTcp and myReader are replaced by each connection thread, including threads started for
        /// a reconnect, after the failed thread has closed its own. Dispose closes whichever client
        /// is current.
        /// </summary>
        private TcpClient myTcp = null;

        private StreamReader myReader = null;

        private bool myalle_Fahrzeuge = false;
        /// <summary>
        /// Set by Dispose and checked by the read loop and the reconnect path, so a disposed client
        /// neither keeps reading nor reconnects.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// With raiseDataRecivedMessageOnce set, isDataRecivedMessageRaisedOnce limits the
        /// per-record trace to the first pass of the read loop; otherwise every pass is traced.
        /// </summary>
        private bool raiseDataRecivedMessageOnce;
        private bool isDataRecivedMessageRaisedOnce;

        public MobileClient(string id, Version clientVersion, string host, bool alle_Fahrzeuge, bool raiseDataRecivedMessageOnce)
        {
            myID = id;
            myVersion = clientVersion;
            myHost = host;
            myalle_Fahrzeuge = alle_Fahrzeuge;
            this.raiseDataRecivedMessageOnce = raiseDataRecivedMessageOnce;
            this.isDataRecivedMessageRaisedOnce = false;
        }

        /// <summary>
        /// Every call starts a new thread running threadConnect. The reconnect path calls it again
        /// from inside the failing thread.
        /// </summary>
        public void StartThread()
        {
            RaiseMessage("Thread wird gestartet...");
            new System.Threading.Thread(threadConnect).Start();
            RaiseMessage("Thread wurde gestartet.");
        }

        private void threadConnect()
        {
            RaiseMessage("Versuche Verbindung herzustellen und Daten zu beziehen...");
            
            try
            {
                string input;

                RaiseMessage("Instanziiere TCP-Client...");
                myTcp = new TcpClient();
                RaiseMessage("TCP-Client instanziiert.");

                // Applies to every later read on this socket. The message shows 20 s for the 20000
                // ms value.
                myTcp.ReceiveTimeout = TIME_OUT_MS;
                RaiseMessage(String.Format("Timeout gesetzt ({0}s).", TIME_OUT_MS / 1000));

                RaiseMessage(String.Format("Führe Connect auf \"{0}\" auf Port \"{1}\"...", myHost, PORT));
                myTcp.Connect(myHost, PORT);
                RaiseMessage("Connect durchgeführt.");

                RaiseMessage("Instanziiere StreamWriter...");
                StreamWriter swriter = new StreamWriter(myTcp.GetStream());
                RaiseMessage("Streamwriter instanziiert.");

                RaiseMessage("Instanziiere StreamReader...");
                myReader = new StreamReader(myTcp.GetStream(), System.Text.Encoding.UTF8);
                RaiseMessage("StreamReader instanziiert.");

                RaiseMessage("Schreibe Request Header...");

                // Lines go out in this order: request line, Host, arid, cversion, srvtype,
                // alle_Fahrzeuge and Connection. The arid line is written but not echoed in the
                // numbered messages.
                var header = "GET / HTTP/1.1";
                swriter.WriteLine(header);
                RaiseMessage(String.Format("\t1.{0}", header));

                var hostHeader = String.Concat("Host: ", myHost);
                swriter.WriteLine(hostHeader);
                RaiseMessage(String.Format("\t2.{0}", hostHeader));

                var arid = String.Concat("arid: ", myID);
                swriter.WriteLine(arid);

                var cVersion = String.Concat("cversion: ", myVersion.ToString());
                swriter.WriteLine(cVersion);
                RaiseMessage(String.Format("\t3.{0}", cVersion));

                var srvtype = "srvtype: 1";
                swriter.WriteLine(srvtype);
                RaiseMessage(String.Format("\t4.{0}", srvtype));

                // Negates the 1 or 0, so true is sent as alle_Fahrzeuge: -1 and false as
                // alle_Fahrzeuge: 0.
                var alle_Fahrzeuge = String.Concat("alle_Fahrzeuge: ", -((myalle_Fahrzeuge) ? 1 : 0));
                swriter.WriteLine(alle_Fahrzeuge);
                RaiseMessage(String.Format("\t5.{0}", alle_Fahrzeuge));

                var keepAlive = "Connection: keep-alive";
                swriter.WriteLine(keepAlive);
                RaiseMessage(String.Format("\t6.{0}", keepAlive));

                var emptyLine = "";
                RaiseMessage("Leere Zeile schreiben...");
                // The empty line ends the header block, as HTTP requests require.
                swriter.WriteLine(emptyLine);
                RaiseMessage("Leere Zeile geschrieben.");

                RaiseMessage("Flushe StreamWriter...");
                // StreamWriter buffers its output. Without this flush the request would stay in
                // the buffer, and the first ReadLine would wait until the timeout.
                swriter.Flush();
                RaiseMessage("StreamWriter geflusht.");

                RaiseMessage("Lese erste Zeile...");
                // The first line is the status line; it is only logged, not checked.
                input = myReader.ReadLine();
                RaiseMessage(String.Format("Erste Zeile gelesen:\"{0}\"", input));

                int count = 0;
                string text = String.Empty;

                RaiseMessage(String.Format("do-while Loop Variablen deklariert -> count: \"{0}\" text: \"{1}\"", count, (text != String.Empty) ? text : "string.empty"));

                RaiseMessage("Beginne do-while Loop (Lese Response Header)...");
                // Each pass logs the line read by the previous pass, starting with empty text for
                // pass 0, then reads the next line. The loop stops at the empty line after the
                // response headers or at the end of the stream. With one header line it logs pass
                // 0 as empty and pass 1 as that header.
                do
                {
                    RaiseMessage(String.Format("\t{0}. Iteration:\"{1}\"", count, text));
                    count = count + 1;                   
                    text = myReader.ReadLine();
                }
                while (!String.IsNullOrEmpty(text));
                RaiseMessage("do-while Loop beendet.");

                RaiseMessage("Lese nächste Zeile (erwarte länge des Contents)...");
                // The body arrives as a length line followed by a content line. The length is only
                // logged and never used to bound the read.
                input = myReader.ReadLine();
                RaiseMessage(String.Format("Zeile gelesen: \"{0}\"", input));

                RaiseMessage("Lese Zeile (erwarte Content)...");
                string content = myReader.ReadLine();
                RaiseMessage(String.Format("Zeile gelesen: \"{0}\"", content));

                RaiseMessage("Antwort wird verarbeitet...");
                // Exactly ok starts record reading, and any content containing ok, such as not ok,
                // does the same after a warning. err raises ClientException with an IDException.
                // Any other text ends the thread without reconnecting.
                if (content.Equals("ok"))
                {
                    RaiseMessage("Antwort \"ok\" lese als nächstes Datensätze...");
                    readInput();
                }
                else
                {
                    if (content.Contains("ok"))
                    {
                        RaiseMessage("ACHTUNG: Antwort ENTHÄLT \"ok\"!");
                        RaiseMessage("Das ist nicht normal!");
                        RaiseMessage("Versuche trotzdem als nächstes Datensätze zu lesen...");
                        readInput();
                    }
                    else
                    {
                        RaiseMessage("Antwort nicht \"ok\"!");
                        if (!content.Equals("err"))
                        {
                            RaiseMessage("Antwort ist nicht \"err\", steige hiermit aus (return)...");
                            return;
                        }
                        RaiseMessage("Führe ClientException-Event mit einer neuen Instanz einer IDException aus...");
                        ClientExceptionEventHandler ev = ClientException;
                        if(ev == null)
                        {
                            RaiseMessage("Kein Eventhandler wurde an das ClientException-Event angehangen.");
                            RaiseMessage("Steige aus (return)...");
                            return;
                        }

                        ev(new IDException());
                        RaiseMessage("ClientException-Event mit einer neuen Instanz einer IDException ausgeführt.");
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from connecting, writing or reading all land here, including receive
                // timeouts thrown inside readInput.
                RaiseExceptionMessage(e);
                RaiseMessage("Versuche den Thread neu zu starten (Reconnect)...");
                // If Dispose has already set the flag, for example when its socket close made a
                // read fail, the thread ends here instead of reconnecting.
                if (!disposedValue)
                {
                    // Closes this thread's socket, and with it the reader and writer on its stream,
                    // before the new thread replaces them.
                    myTcp.Close();

                    RaiseMessage("Führe Thread.Sleep von 1s aus...");
                    System.Threading.Thread.Sleep(1000);
                    RaiseMessage("hread.Sleep durchgeführt.");

                    // Dispose may have run during the sleep; then no new thread is started.
                    if (!disposedValue)
                    {
                        RaiseMessage("Starte den Thread erneut...");
                        // The new thread connects with a new TcpClient, while this one goes on to
                        // raise ClientException and then ends.
                        StartThread();
                    }
                    else
                    {
                        RaiseMessage("Thread wird NICHT neugestartet, weil der MobileClient disposed wird!");
                    }

                    RaiseMessage("Führe ClientException-Event aus...");
                    ClientExceptionEventHandler clientEx = ClientException;
                    if(clientEx != null)
                    {
                        clientEx(e);
                        RaiseMessage("ClientException-Event ausgeführt.");
                    }
                    else
                    {
                        RaiseMessage("Kein Eventhandler wurde an das ClientException-Event angehangen.");
                    }
                }
                else
                {
                    RaiseMessage("Thread wird NICHT neugestartet, weil der MobileClient disposed wird!");
                }
            }
        }

        /// <summary>
        /// Loops while the socket reports connected and the client is not disposed, reading one
        /// length line and one content line per pass. Read errors are not caught here and propagate
        /// to threadConnect, which reconnects. A normal end of the loop returns to threadConnect,
        /// and the thread then ends without reconnecting.
        /// </summary>
        private void readInput()
        {
            string length = "";

            // Reset so that each call traces its first record again.
            this.isDataRecivedMessageRaisedOnce = false;

            RaiseMessage("Lese Datensatz (Loop solange Verbindung besteht oder nicht diposed wurde)...");
            if (raiseDataRecivedMessageOnce)
            {
                RaiseMessage("raiseDataRecivedMessageOnce Flag wurde gesetzt.");
                RaiseMessage("Datensatz wird einmalig protokolliert.");
            }

            while (myTcp.Connected && !disposedValue)
            {
                RaiseDataRecivedMessage("Lese nächste Zeile (erwarte länge des Contents)...");
                length = myReader.ReadLine();
                RaiseDataRecivedMessage(String.Format("Zeile gelesen:\r\n{0}", length));

                RaiseDataRecivedMessage("Lese nächste Zeile (erwarte Content)...");
                string content = myReader.ReadLine();
                RaiseDataRecivedMessage(String.Format("Zeile gelesen:\r\n{0}", content));

                RaiseDataRecivedMessage("Prüfe länge des Contents (handelt es sich um einen Datensatz?)...");
                // Content of more than 50 characters counts as a vehicle record. Shorter lines are
                // only traced, as possible pings.
                if (content.Length > 50)
                {                    
                    RaiseDataRecivedMessage("Länge des Contents valide.");
                    
                    RaiseDataRecivedMessage("Versuche CarReceived-Event auszuführen (gibt den Content nach außen)...");
                    // A failure in a handler is reported and forwarded to ClientException but does
                    // not stop the loop.
                    try
                    {
                        var ev = CarReceived;
                        if (ev != null)
                        {
                            RaiseDataRecivedMessage("Führe CarReceived-Event aus...");
                            ev(ref content);
                            RaiseDataRecivedMessage("CarReceived-Event ausgeführt.");
                        }
                    }
                    catch (Exception e)
                    {
                        RaiseExceptionMessage(e, "Unerwarteter Fehler aufgetreten (Exception)!");
                        RaiseMessage("Führe ClientException-Event aus...");
                        var ev = ClientException;
                        if (ev != null)
                        {
                            ev(e);
                            RaiseMessage("ClientException-Event ausgeführt.");
                        }
                        else
                        {
                            RaiseMessage("ClientException-Event wurde nicht ausgeführt!");
                            RaiseMessage("Kein Eventhandler wurde an das ClientException-Event angehangen.");
                        }
                    }
                }
                else
                {
                    RaiseDataRecivedMessage("Länge des Contents invalid (PING?)!");
                }

                // With raiseDataRecivedMessageOnce set, RaiseDataRecivedMessage stays silent after
                // the first pass, so only the first record is traced in detail.
                this.isDataRecivedMessageRaisedOnce = true;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// A second call only reports and returns. disposedValue is set before the socket is
        /// closed, so a reading thread whose read fails because of the close sees the flag and does
        /// not reconnect. Exceptions from Close are reported and not rethrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            RaiseMessage("Dispose wurde aufgerufen!");
            RaiseMessage("Client wird disposed...");

            if (disposedValue)
            {
                RaiseMessage("Client wurde bereits disposed!");
                RaiseMessage("Steige aus (return)...");
                return;
            }

            disposedValue = true;
            if (disposing)
            {
                RaiseMessage("Versuche TCP-Client zu schließen...");

                try
                {
                    RaiseMessage("TCP-Client wird geschlossen...");
                    myTcp.Close();
                    RaiseMessage("TCP-Client wurde geschlossen.");
                }
                catch (Exception e)
                {
                    RaiseExceptionMessage(e);
                }
            }
            else
            {
                RaiseMessage("Client wird bereits disposed!");
            }
        }

        /// <summary>
        /// Always passes true, so the public call closes the socket.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Traces every pass, or only the first one when raiseDataRecivedMessageOnce is set.
        /// </summary>
        private void RaiseDataRecivedMessage(string message)
        {
            if (!this.raiseDataRecivedMessageOnce || !this.isDataRecivedMessageRaisedOnce)
            {
                RaiseMessage(message);
            }
        }

        /// <summary>
        /// Sends the text itself as sender with EventArgs.Empty. Nothing is sent when no handler is
        /// attached.
        /// </summary>
        private void RaiseMessage(string message)
        {
            if (MessageRecived != null)
            {
                MessageRecived(message, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reports a heading, the custom text or a default one, followed by the exception message
        /// as a second event.
        /// </summary>
        private void RaiseExceptionMessage(Exception exception, String customMessage = null)
        {
            if (customMessage != null)
            {
                RaiseMessage(customMessage);
                RaiseMessage(String.Format("ExceptionMessage: {0}", exception.Message));
            }
            else
            {
                RaiseMessage("Unerwarteter Fehler aufgetreten (Exception)!");
                RaiseMessage(String.Format("ExceptionMessage: {0}", exception.Message));
            }
        }
    }

    /// <summary>
    /// Signals an err answer from the server; it carries no custom message or data.
    /// </summary>
    public class IDException : Exception
    {
        public IDException()
        {
        }
    }
}
