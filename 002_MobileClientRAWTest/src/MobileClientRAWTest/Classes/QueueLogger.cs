/*
 * Buffers log entries in a queue that any thread can fill, and a BackgroundWorker thread writes
 * them to a text file opened for appending. Producers and the worker share the queue under a lock
 * on the queue itself. Start opens the file and begins the write loop. Stop and Dispose only set
 * flags; the worker then writes what is still queued, an end marker, and closes the file. A
 * failure in the worker is reported on the console.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

using MobileClientRAWTest.DataModels;

namespace MobileClientRAWTest.Classes
{
    public class QueueLogger : IDisposable
    {
        /// <summary>
        /// Guarded by locking on itself in both AddToQueue overloads and in the worker loop.
        /// </summary>
        protected Queue<LogMessage> logMessagesQueue;
        protected BackgroundWorker backgroundWorker;

        protected readonly string logPath;

        protected bool isDisposing;
        protected bool running;

        public QueueLogger(string logPath)
        {
            this.logPath = logPath;

            this.logMessagesQueue = new Queue<LogMessage>();
        }

        /// <summary>
        /// Stamps the entry with the current local time, so the file shows it as [time]: message.
        /// </summary>
        public void AddToQueue(string message)
        {
            lock (logMessagesQueue)
            {
                logMessagesQueue.Enqueue(new LogMessage(DateTime.Now, message));
            }
        }

        public void AddToQueue(LogMessage message)
        {
            lock (logMessagesQueue)
            {
                logMessagesQueue.Enqueue(message);
            }
        }

        /// <summary>
        /// Until this runs, entries only accumulate in the queue and nothing is written.
        /// </summary>
        public void Start()
        {
            running = true;
            backgroundWorker = this.CreateBackgroundWorker();
            backgroundWorker.RunWorkerAsync();
        }

        public void Stop()
        {
            running = false;
        }

        public void Dispose()
        {
            isDisposing = true;
        }

        private BackgroundWorker CreateBackgroundWorker()
        {
            var bgWorker = new BackgroundWorker();
            bgWorker.DoWork += OnBackgroundWorkerDoWork;
            bgWorker.RunWorkerCompleted += OnBackgroundWorkerRunWorkerCompleted;

            return bgWorker;
        }

        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Opens the file in append mode, so lines from earlier runs with the same path are
            // kept, and writes a start marker.
            using (var swriter = new StreamWriter(logPath, true))
            {
                swriter.WriteLine("\r\n");
                swriter.WriteLine("----------------------------------------------Start----------------------------------------------");
                
                // Polls without waiting and takes at most one entry per pass while holding the
                // lock. After Stop or Dispose it goes on until the queue is empty.
                while ((running && !isDisposing) || logMessagesQueue.Count > 0)
                {
                    lock (logMessagesQueue)
                    {
                        if (logMessagesQueue.Count > 0)
                        {
                            var message = logMessagesQueue.Dequeue();
                            if (message != null)
                            {
                                // Timestamped entries get a long-time prefix. Entries without a
                                // timestamp are written as plain text, and those with empty text
                                // only cause a console warning.
                                if (message.TimeStamp != null)
                                {
                                    swriter.WriteLine("[{0}]: {1}", message.TimeStamp.Value.ToLongTimeString(), message.Message);
                                }
                                else
                                {
                                    if (!String.IsNullOrEmpty(message.Message))
                                    {
                                        swriter.WriteLine(message.Message);
                                    }
                                    else
                                    {
                                        Console.WriteLine("Es wurde versucht eine LogMessage ohne Inhalt zu schreiben (Logikfehler)!");
                                    }
                                }
                            }
                        }
                    }
                }

                swriter.WriteLine("----------------------------------------------Ende----------------------------------------------");
            }
        }

        private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Console.WriteLine("Der Logger schreibt nicht mehr: {0}", e.Error.Message);
            }
        }
    }
}
