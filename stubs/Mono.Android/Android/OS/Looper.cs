// Stand-in for Mono.Android (Android.OS.Looper): the main thread's message loop. PrepareMainLooper
// starts the process's main thread, which runs posted work one item at a time; its
// SynchronizationContext posts to it, so awaits that start on the main thread come back to it.
// IsIdle tells when nothing is queued and no async void method started on it is still running.
// An exception that nothing catches on it is written out and raised as UncaughtException.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        static readonly object gate = new object();
        static Looper mainLooper;

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly SynchronizationContext context;
        int operations;

        Looper()
        {
            context = new LooperContext(this);
            Thread = new Thread(Loop) { Name = "main", IsBackground = true };
            Thread.Start();
        }

        /// <summary>
        /// An exception that nothing caught on this looper's thread; on the device it ends the app.
        /// </summary>
        public event Action<Exception> UncaughtException;

        public static Looper MainLooper
        {
            get { return mainLooper; }
        }

        public Thread Thread { get; }

        public bool IsCurrentThread
        {
            get { return Thread.CurrentThread == Thread; }
        }

        public SynchronizationContext SynchronizationContext
        {
            get { return context; }
        }

        public bool IsIdle
        {
            get { return queue.Count == 0 && Volatile.Read(ref operations) == 0; }
        }

        public static void PrepareMainLooper()
        {
            lock (gate)
            {
                if (mainLooper == null)
                {
                    mainLooper = new Looper();
                }
            }
        }

        public void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>
        /// Runs the action on this looper's thread and waits for it (at once when already on it).
        /// </summary>
        public void Run(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        failure = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            failure?.Throw();
        }

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // On the device an exception on the main thread ends the app.
                    Console.Error.WriteLine("Uncaught exception on the main thread: " + ex);
                    UncaughtException?.Invoke(ex);
                }
            }
        }

        sealed class LooperContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                looper.Run(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref looper.operations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref looper.operations);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
