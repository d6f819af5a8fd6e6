/*
 * Runs a delegate over and over on a background thread, at least Interval milliseconds apart, and
 * optionally on a WinForms control's UI thread. A worker loop in TimerMethod checks roughly once a
 * millisecond. Callers steer it only through shared flags. Stop pauses it, RunMethod forces one
 * run, ThreadStop ends the loop, and Dispose ends it and clears the references. Start creates a
 * new thread only when none is alive, so thread settings apply at creation.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
namespace ObreLia
{
    public class ThreadTimer : System.IDisposable
    {
        /// <summary>
        /// The delegate that is run on each tick. Exceptions it throws are caught and dropped by
        /// the loop.
        /// </summary>
        private MethodInvoker method;
        /// <summary>
        /// When set, the delegate is marshalled to this control's thread. If its handle does not
        /// exist yet, the tick is skipped.
        /// </summary>
        private Control ownerControl;
        /// <summary>
        /// Minimum gap in milliseconds between the end of one call and the start of the next.
        /// </summary>
        private int interval;
        private Thread thread;
        /// <summary>
        /// Passed to the Thread constructor, where 0 means the default stack size.
        /// </summary>
        private int maxStackSize;
        private CultureInfo culture;
        private ThreadStart threadMethod;
        private ThreadPriority priority;
        /// <summary>
        /// Pause flag: the loop keeps running but idles while this is set.
        /// </summary>
        private bool stop;
        /// <summary>
        /// Exit flag for the worker loop, set by ThreadStop and by Dispose.
        /// </summary>
        private bool disposing;
        /// <summary>
        /// Set by Dispose. Start copies it into the exit flag, so a disposed timer's new thread
        /// ends at once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Shared by all constructors. The timer starts idle with a 100 ms interval and no thread
        /// until Start is called.
        /// </summary>
        private void CreateInstance(MethodInvoker method, Control ownerControl)
        {
            this.ownerControl=ownerControl;
            this.method=method;
            interval=100;
            thread=null;
            maxStackSize=0;
            culture=null;
            threadMethod=null;
            priority=ThreadPriority.Normal;
            runMethod=false;
            stop=false;
            disposing=false;
        }

        public ThreadTimer(MethodInvoker method, Control ownerControl)
        {
            CreateInstance(method, ownerControl);
        }

        public ThreadTimer(MethodInvoker method)
        {
            CreateInstance(method, null);
        }

        /// <summary>
        /// The delegate stays null until Method is set, and each tick's failing call is swallowed.
        /// </summary>
        public ThreadTimer(Control ownerControl)
        {
            CreateInstance(null, ownerControl);
        }

        public MethodInvoker Method
        {
            get
            {
                return method;
            }
            set
            {
                method=value;
            }
        }

        public ThreadPriority Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority=value;
            }
        }

        public int Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval=value;
            }
        }

        public int MaxStackSize
        {
            get
            {
                return maxStackSize;
            }
            set
            {
                maxStackSize=value;
            }
        }

        /// <summary>
        /// True only while a thread is alive and neither paused nor told to exit. A paused but
        /// living thread reads as false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                if(thread!=null)
                {
                    if(thread.IsAlive && !stop && !disposing)
                        return(true);
                }
                return(false);
            }
            set
            {
                if(value)
                    Start();
                else
                    Stop();
            }
        }

        /// <summary>
        /// Reports only whether the worker thread is alive, so a paused timer still reads true.
        /// </summary>
        public bool ThreadState
        {
            get
            {
                if(thread!=null)
                {
                    if(thread.IsAlive)
                        return(true);
                    else
                        return(false);
                }
                else
                    return(false);
            }
        }

        /// <summary>
        /// Only stored here; it reaches a thread only when Start creates one.
        /// </summary>
        public void SetCulture(CultureInfo culture)
        {
            this.culture=culture;
        }

        /// <summary>
        /// Applies the stored culture to a thread that has been created but not yet started.
        /// </summary>
        private void SetCulture()
        {
            if(culture!=null && thread!=null)
            {
                thread.CurrentCulture=culture;
                thread.CurrentUICulture=culture;
            }
        }

        public void Start()
        {
            // Start on a live stopped thread only clears the flags; a new thread is created only
            // when none is alive, as after ThreadStop, so Priority, MaxStackSize and culture take
            // effect only when a thread is created. A disposed timer stays stopped.
            stop=false;
            disposing=disposedValue;
            if(thread==null || !thread.IsAlive)
            {
                threadMethod=new ThreadStart(TimerMethod);
                thread=new Thread(threadMethod, maxStackSize);
                thread.SetApartmentState(ApartmentState.MTA);
                thread.IsBackground=true;
                thread.Priority=priority;
                SetCulture();
                thread.Start();
            }
        }

        /// <summary>
        /// Only pauses; the thread stays alive and idle, so a later Start resumes it without
        /// creating a new thread.
        /// </summary>
        public void Stop()
        {
            stop=true;
        }

        /// <summary>
        /// One-shot flag: the next active poll runs the delegate regardless of elapsed time, then
        /// clears it. It waits while the timer is paused.
        /// </summary>
        bool runMethod=false;
        public void RunMethod()
        {
            runMethod=true;
        }

        private void TimerMethod()
        {
            DateTime start=DateTime.Now;
            TimeSpan ts;
            bool threadFreeze=false;
            IAsyncResult result=null;
            while(!disposing)
            {
                //--------------------------------------------------------------------------
                //   Sleeps to avoid consuming every CPU power
                //--------------------------------------------------------------------------
                Thread.Sleep(1);
                //--------------------------------------------------------------------------
                //   If the thread is marked to stop
                //--------------------------------------------------------------------------
                if(stop)
                {
                    if(!threadFreeze)
                    {
                        //--------------------------------------------------------------------------
                        //   Marks the thread as frozen if it was not frozen yet
                        //--------------------------------------------------------------------------
                        threadFreeze=true;
                    }
                    continue;
                }
                //--------------------------------------------------------------------------
                //   If the thread was frozen, resumes it and restarts the interval count
                //--------------------------------------------------------------------------
                if(threadFreeze)
                {
                    threadFreeze=false;
                    // Resetting the start time means a resumed timer waits a full interval before
                    // its first run, rather than firing at once because of the time spent paused.
                    start=DateTime.Now;
                    continue;
                }
                //--------------------------------------------------------------------------
                //   Calculates time since last instruction execution
                //--------------------------------------------------------------------------
                try
                {
                    ts=DateTime.Now-start;
                }
                catch
                {
                    continue;
                }
                //--------------------------------------------------------------------------
                //   Executes the method if time since last execution is greater than interval
                //--------------------------------------------------------------------------
                if(!runMethod)
                {
                    // Example: with interval 100, a poll at 60 ms elapsed skips the call, and one
                    // at 101 ms runs it.
                    if(ts.TotalMilliseconds<interval)
                        continue;
                }
                else
                    runMethod=false;
                bool invoked=false;
                if(ownerControl!=null)
                {
                    // A null Method is never checked here; its failure falls into the catch below.
                    if(ownerControl.InvokeRequired || !ownerControl.IsHandleCreated)
                    {
                        invoked=true;
                        // A control without a handle cannot be invoked, so the tick passes with no
                        // call; invoked stays true to keep it off the worker thread.
                        if(ownerControl.IsHandleCreated)
                        {
                            try
                            {
                                result=ownerControl.BeginInvoke(method);
                                // Waits for the UI thread to finish the call so ticks never
                                // overlap. It gives up early on pause or exit, leaving the call
                                // queued.
                                while(!result.IsCompleted)
                                {
                                    if(stop || disposing)
                                        break;
                                    Thread.Sleep(1);
                                }
                            }
                            catch {}
                        }
                    }
                }
                if(!invoked)
                {
                    try
                    {
                        method();
                    }
                    catch {}
                }
                // Reset after the call, so the period is interval plus run time: with interval 100
                // and a 30 ms call, calls start about 130 ms apart.
                start=DateTime.Now;
            }
            result=null;
        }

        /// <summary>
        /// Makes the loop exit on its next check. A Start issued while the old thread is still
        /// alive clears the flag, and that same thread keeps looping.
        /// </summary>
        public void ThreadStop()
        {
            stop=true;
            disposing=true;
        }

        /// <summary>
        /// Waits up to 500 ms for the loop to exit, then tries Abort. Clearing the references lets
        /// the delegate and control be collected, and disposedValue is set even when disposing is
        /// false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if(thread!=null)
                    {
                        if(thread.IsAlive)
                        {
                            ThreadStop();
                            thread.Join(500);
                            if(thread.IsAlive)
                            {
                                try
                                {
                                    thread.Abort();
                                }
                                catch {}
                            }
                        }
                        thread=null;
                    }
                    if(threadMethod!=null)
                    {
                        threadMethod=null;
                    }
                    if(method!=null)
                    {
                        method=null;
                    }
                    if(ownerControl!=null)
                    {
                        ownerControl=null;
                    }
                    maxStackSize=0;
                    interval=0;
                }
            }
            this.disposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
