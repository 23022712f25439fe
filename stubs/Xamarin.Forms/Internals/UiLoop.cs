// Stand-in for the Android main looper: one thread with a SynchronizationContext (await continuations come
// back to it), and the idle detection the device waits on before it prints the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Xamarin.Forms.Internals
{
    internal sealed class UiLoop
    {
        static volatile UiLoop s_current;

        readonly Queue<Action> _queue = new Queue<Action>();
        readonly object _lock = new object();
        readonly LoopContext _context;
        bool _stopped;
        bool _running;
        int _asyncVoid;
        Thread _thread;

        UiLoop()
        {
            _context = new LoopContext(this);
        }

        public static UiLoop Current
        {
            get => s_current;
            set => s_current = value;
        }

        public bool IsStopped
        {
            get
            {
                lock (_lock)
                {
                    return _stopped;
                }
            }
        }

        public bool IsLoopThread => ReferenceEquals(Thread.CurrentThread, _thread);

        // A loop that will run on the calling thread when Run() is called (the launcher's main thread).
        public static UiLoop ForCurrentThread()
        {
            var loop = new UiLoop { _thread = Thread.CurrentThread };
            return loop;
        }

        // A loop on its own background thread (tests).
        public static UiLoop StartThread()
        {
            var loop = new UiLoop();
            var started = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                loop._thread = Thread.CurrentThread;
                started.Set();
                loop.Run();
            })
            {
                IsBackground = true,
                Name = "UI loop"
            };
            thread.Start();
            started.Wait();
            return loop;
        }

        public void Post(Action action)
        {
            lock (_lock)
            {
                if (_stopped)
                {
                    return;
                }
                _queue.Enqueue(action);
                Monitor.PulseAll(_lock);
            }
        }

        // Pumps the queue on the calling thread until Stop().
        public void Run()
        {
            _thread = Thread.CurrentThread;
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                while (true)
                {
                    Action action;
                    lock (_lock)
                    {
                        while (_queue.Count == 0 && !_stopped)
                        {
                            Monitor.Wait(_lock);
                        }
                        if (_stopped)
                        {
                            return;
                        }
                        action = _queue.Dequeue();
                        _running = true;
                    }
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        // An exception thrown by a queued action is reported, and the loop goes on
                        // with the next action, whereas an uncaught exception on Android's main
                        // thread ends the app.
                        DeviceHost.ReportError(e);
                    }
                    finally
                    {
                        lock (_lock)
                        {
                            _running = false;
                        }
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _stopped = true;
                _queue.Clear();
                Monitor.PulseAll(_lock);
            }
        }

        // Runs the function on the loop and returns its result; its exception is rethrown to the caller.
        public T Invoke<T>(Func<T> function)
        {
            if (IsLoopThread)
            {
                return function();
            }
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                while (!done.Wait(50))
                {
                    if (IsStopped)
                    {
                        throw new InvalidOperationException("The device's UI loop has stopped.");
                    }
                }
            }
            error?.Throw();
            return result;
        }

        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        // Idle: nothing queued or running, no HTTP request in flight, and no async-void operation (event
        // handlers, commands, BeginInvoke lambdas) outstanding beyond those waiting on an open prompt.
        public bool IsQuiet
        {
            get
            {
                lock (_lock)
                {
                    if (_queue.Count > 0 || _running)
                    {
                        return false;
                    }
                }
                return HttpMonitor.InFlight == 0 && Volatile.Read(ref _asyncVoid) <= DeviceHost.PromptCount;
            }
        }

        // Waits until the loop stays quiet for a few checks in a row; false when the time cap passes first.
        public bool WaitForIdle(TimeSpan timeout)
        {
            if (IsLoopThread)
            {
                throw new InvalidOperationException("WaitForIdle can not be called on the UI loop.");
            }
            Stopwatch watch = Stopwatch.StartNew();
            int quietChecks = 0;
            while (watch.Elapsed < timeout)
            {
                if (IsStopped)
                {
                    return true;
                }
                quietChecks = IsQuiet ? quietChecks + 1 : 0;
                if (quietChecks >= 3)
                {
                    return true;
                }
                Thread.Sleep(15);
            }
            return false;
        }

        sealed class LoopContext : SynchronizationContext
        {
            readonly UiLoop _loop;

            public LoopContext(UiLoop loop)
            {
                _loop = loop;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _loop.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _loop.Invoke(() => d(state));
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _loop._asyncVoid);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _loop._asyncVoid);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    // Counts the HttpClient requests in flight, from the call to the end of reading the response, through the
    // framework's "System.Net.Http" event source (RequestStart is written on the calling thread).
    internal static class HttpMonitor
    {
        static int s_inFlight;
        static HttpListener s_listener;

        public static int InFlight => Volatile.Read(ref s_inFlight);

        public static void Start()
        {
            lock (typeof(HttpMonitor))
            {
                s_listener = s_listener ?? new HttpListener();
            }
        }

        sealed class HttpListener : EventListener
        {
            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                if (eventSource.Name == "System.Net.Http")
                {
                    EnableEvents(eventSource, EventLevel.Informational);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                if (eventData.EventName == "RequestStart")
                {
                    Interlocked.Increment(ref s_inFlight);
                }
                else if (eventData.EventName == "RequestStop")
                {
                    Interlocked.Decrement(ref s_inFlight);
                }
            }
        }
    }
}
