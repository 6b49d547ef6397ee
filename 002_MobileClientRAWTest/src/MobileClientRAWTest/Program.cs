/*
 * Runs one test session. It reads a client ID and a vehicle-mode choice from the arguments or the
 * console, starts a daily file logger and logs host system details. It then creates a
 * MobileClient, attaches its events and starts the client's reading thread. Client progress text
 * arrives through MessageRecived and is echoed to the console and queued to the log. A key press
 * disposes the client, then stops and disposes the logger, and a second key press exits.
 * Initialize must run before any WriteMessage call, because logging goes through the static logger
 * it creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using MobileClientRAWTest.Classes;
using MobileClientRAWTest.DataModels;

using PelviVel;
using System.Reflection;

namespace MobileClientRAWTest
{
    public class Program
    {
        const string HOST = "mobile.server.example";
        /// <summary>
        /// Always true here, so the request sends the alle_Fahrzeuge header as -1.
        /// </summary>
        const bool READ_ALL_VEHICLES = true;

        static string clientId = "";
        /// <summary>
        /// Null means the mode is not decided yet, and Main then asks on the console. It is the
        /// negation of the many argument, so true stands for a single vehicle.
        /// </summary>
        static bool? showOnlyOneVehicle = null;

        static MobileClient mobileClient;
        static Version clientVersion;
        static string appDirectory;
        static string logFileName;
        static QueueLogger logger;
        static string logPath;

        static void Main(string[] args)
        {
            // With arguments, id=VALUE sets the client ID and many sets multi-vehicle mode. For
            // example, id=42 many gives clientId "42" and showOnlyOneVehicle false. Without many
            // the choice stays null and is asked for below. Without id= the ID stays empty and is
            // asked for as well.
            if (args.Length > 0)
            {
                clientId = GetClientIdFromArgs(args);
                var many = GetManyParameterFromArgs(args);
                showOnlyOneVehicle = many == null ? null : (bool?)!many.Value;                
            }

            Console.Title = BuildTitle();

            Console.WriteLine("Start");
            Console.WriteLine("Initialisiere...");
            Initialize();
            Console.WriteLine("Initialisiierung durchgeführt.");
            Console.WriteLine("Versuche Systeminformationen zu loggen...");
            TryLogSystemInformations();
            Console.WriteLine("Systeminformationen geloggt");

            if (clientId == "")
            {
                Console.Write("\nBitte ClientId eingeben: ");
                clientId = Console.ReadLine();
            }

            if (showOnlyOneVehicle == null)
            {
                Console.Write("\nMehrere Fahrzeuge ausgeben? (j/n) : ");
                var input = Console.ReadLine();
                // Only j or y, in either case, select several vehicles. Any other answer,
                // including an empty line, selects one.
                if (input.ToLower() == "j" || input.ToLower() == "y")
                {
                    showOnlyOneVehicle = false;
                }
                else
                {
                    showOnlyOneVehicle = true;
                }
            }

            // If the ID is still empty after both the arguments and the prompt, the client is
            // never created.
            if (clientId != "")
            {
                WriteMessage("Instanziiere den mobile-Client...");
                WriteMessage(String.Format("ClientID: {0}", clientId));
                WriteMessage(String.Format("Nur ein Fahrzeug zeigen: {0}", showOnlyOneVehicle));

                // showOnlyOneVehicle is never null at this point, because the prompt above fills
                // it. It is passed as the client's raiseDataRecivedMessageOnce flag.
                mobileClient = new MobileClient(clientId, clientVersion, HOST, READ_ALL_VEHICLES, showOnlyOneVehicle.Value);
                // Handlers are attached before StartThread, so the messages StartThread raises on
                // this thread already reach the console and log.
                mobileClient.MessageRecived += OnMobileClientMessageRecived;
                mobileClient.CarReceived += OnMobileClientCarReceived;
                mobileClient.ClientException += OnMobileClientClientException;
                WriteMessage("mobile-Client instanziiert.");

                WriteMessage("Starte Thread...");
                mobileClient.StartThread();
                WriteMessage("Thread gestartet.");

                // Blocks the main thread while the client reads on its own thread; any key ends
                // the session.
                Console.ReadKey();
                WriteMessage("Dispose Thread.");
                // Disposing closes the TCP connection, which ends the reading thread. It runs
                // before the logger is stopped, so the client's closing messages are queued while
                // the worker still runs.
                mobileClient.Dispose();
                WriteMessage("Thread disposed.");

                Console.WriteLine("Beende Logger.");
                // Stop only clears a flag. The worker then leaves its loop, writes the end marker
                // and closes the file on its own thread.
                logger.Stop();
                Console.WriteLine("Logger beendet");

                Console.WriteLine("Dispose Logger.");
                logger.Dispose();
                Console.WriteLine("Logger disposed.");

                Console.WriteLine("Ausführung beendet.");
                Console.WriteLine("Beliebige Taste drücken, um das Programm zu schließen.");

                Console.ReadKey();
            }
            else
            {
                Console.WriteLine("\nKeine ClientID, keine Kekse!");
                Console.WriteLine("Beliebige Taste drücken, um das Programm zu schließen...");
                Console.ReadKey();
            }
        }

        /// <summary>
        /// Returns the text after the first argument that starts with id=, which is case-sensitive.
        /// A bare id= yields an empty ID, and no match yields an empty string.
        /// </summary>
        static string GetClientIdFromArgs(string[] args)
        {
            var id = "";
            foreach (var s in args)
            {
                if(s.StartsWith("id="))
                {
                    id = s.Substring(3, s.Length - 3);
                    break;
                }
            }
            return id;
        }

        /// <summary>
        /// Returns true when any argument equals many, ignoring case. Otherwise it returns null
        /// rather than false, so a missing flag still triggers the console question.
        /// </summary>
        static bool? GetManyParameterFromArgs(string[] args)
        {
            bool? many = null;

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].ToLower() == "many")
                {
                    many = true;
                    break;
                }
            }

            return many;
        }

        static string BuildTitle()
        {
            var title = "MobileClientAnalyzes: ";
            try
            {
                title += String.Format("[{0}]", Assembly.GetEntryAssembly().GetName().Version);
            }
            catch (Exception)
            {
                title = "MobileClientAnalyzes";
            }
            return title;
        }

        static void Initialize()
        {
            // Sent to the server as the cversion request header.
            clientVersion = new Version(2, 92);

            Console.WriteLine("Ermittle Programmverzeichnis...");
            appDirectory = GetApplicationDirectory();
            Console.WriteLine("Programmverzeichnis ermittelt.");

            // The name is today's short date, with any slash made a dash, plus Log.txt, so runs on
            // the same day append to one file.
            logFileName = GetLogFileNameWithExtension();

            Console.WriteLine("Baue Log Pfad zusammen...");
            logPath = appDirectory + "\\" + logFileName;
            Console.WriteLine("Log Pfad zusammen gebaut.");

            Console.WriteLine("Initialisiere Logger...");
            logger = new QueueLogger(logPath);
            Console.WriteLine("Logger initialisiert.");

            Console.WriteLine("Starte Logger...");
            logger.Start();
            Console.WriteLine("Logger gestartet.");
        }

        static string GetApplicationDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        static string GetLogFileNameWithExtension()
        {
            return String.Format("{0} Log.txt", DateTime.Now.ToShortDateString().Replace('/', '-'));
        }

        /// <summary>
        /// Every call in this class uses the default, so each message goes to both the console and
        /// the log queue.
        /// </summary>
        static void WriteMessage(string message, bool logMessage = true)
        {
            Console.WriteLine(message);

            if (logMessage)
            {
                WriteLogMessage(message);
            }
        }

        /// <summary>
        /// Before Initialize has created the logger, a message only produces a console notice
        /// instead of being queued.
        /// </summary>
        static void WriteLogMessage(string message)
        {
            if (logger != null)
            {
                logger.AddToQueue(message);
            }
            else
            {
                Console.WriteLine("Es wurde versucht einen Log-Eintrag in die Logger-Queue hinzuzufügen, doch der Logger ist null!");
            }
        }

        static bool TryLogSystemInformations()
        {
            try
            {
                // A null timestamp makes the logger write the multi-line block as it is, without a
                // time prefix. Any exception is reported and turned into false.
                logger.AddToQueue(new LogMessage(null, GetSystemInformation()));
                return true;
            }
            catch (Exception ex)
            {
                WriteMessage(String.Format("Fehler beim Loggen der Systeminformationen!\r\nException: {0}", ex.Message));
                return false;
            }
        }

        static string GetSystemInformation()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("Systeminformationen:");
            sb.AppendLine("");
            sb.AppendLine(String.Format("Betriebssystem: {0}", GetFriendlyOSName()));
            sb.AppendLine(String.Format("Service-Pack: {0}", Environment.OSVersion.ServicePack));
            sb.AppendLine(String.Format("Version: {0}", Environment.OSVersion.Version));

            sb.AppendLine(String.Format("Computername: {0}", Environment.MachineName));
            // Under Mono the system directory is empty, which GetPathRoot rejects.
            sb.AppendLine(String.Format("Systemverzeichnis: {0}", String.IsNullOrEmpty(Environment.SystemDirectory) ? String.Empty : Path.GetPathRoot(Environment.SystemDirectory)));

            return sb.ToString();
        }

        /// <summary>
        /// Reads a value under HKEY_LOCAL_MACHINE. It returns null when the subkey or value is
        /// missing, and also when access throws, after logging the failure.
        /// </summary>
        static Object GetRegistryKeyValue(string path, string key)
        {
            Object returnValue = null;

            try
            {
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                if (rkey != null)
                {
                    returnValue = rkey.GetValue(key);
                    rkey.Close();
                }
            }

            catch
            {
                WriteLogMessage(String.Format("Fehler beim ermitteln des RegistryKey-Values für den Key \"{0}\" im Pfad \"{1}\"!", key, path));
            }

            return returnValue;
        }

        static string GetFriendlyOSName()
        {
            string OS = null;
            string ProductName = String.Empty;
            string CSDVersion = String.Empty;

            object productName = GetRegistryKeyValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");

            object csdVersion = GetRegistryKeyValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");

            if (productName != null)
            {
                ProductName = productName.ToString();

                if (csdVersion != null)
                {
                    CSDVersion = csdVersion.ToString();
                }

                // Prefixes Microsoft unless the product name already starts with it, and appends
                // the service-pack text when present. For example, ProductName Windows 7
                // Professional with CSDVersion Service Pack 1 gives Microsoft Windows 7
                // Professional Service Pack 1. Without a ProductName the method returns null.
                OS = (ProductName.StartsWith("Microsoft") ? "" : "Microsoft ") + ProductName + (String.IsNullOrEmpty(CSDVersion) ? String.Empty : " " + CSDVersion);
            }

            return OS;
        }

        static void OnMobileClientClientException(Exception ex)
        {
            WriteMessage(String.Format("MobileClientException: {0}", ex.Message));
        }

        static void OnMobileClientCarReceived(ref string c)
        {
        }

        /// <summary>
        /// MobileClient raises this event with the message text itself as sender and
        /// EventArgs.Empty, so ToString recovers the text.
        /// </summary>
        static void OnMobileClientMessageRecived(object sender, EventArgs e)
        {
            if (sender != null)
            {
                WriteMessage(sender.ToString());
                return;
            }

            WriteMessage("Eine Message wurde erhalten, aber die Message ist null. Wtf?");
        }
    }
}
