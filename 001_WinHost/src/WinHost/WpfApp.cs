/*
 * Serves as the WPF application object for the window shell: it turns startup switches into flags,
 * maps edit and menu commands between the host's text names or numeric ids and WPF routed
 * commands, and tracks activation, closing and automation state. Requests from other running
 * copies come in as bytes through a ShellRequestRouter. They are deserialized into IdleRequest
 * objects, queued under a static lock, and run later from the dispatcher at ApplicationIdle
 * priority. The single instance is published through Instance as soon as it is constructed, and
 * PushAutomationFlags relies on it to save and restore the automation mode. Theme resources,
 * default shortcut keys, font ratios and stored printer handles are also exposed to the rest of
 * the host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WinHost.Util;
using WinHost.CSharp;


namespace WinHost
{
    internal sealed partial class WpfApp : System.Windows.Application, IDisposable
    {
        /// <summary>
        /// Backing delegate for the Idle event; add and remove are synchronized on this instance,
        /// and raise_Idle reads a local copy before invoking.
        /// </summary>
        private EventHandler m_Idle;
        private bool m_bActivatedOnce;
        private bool m_bIsActive;
        private bool m_bClosing;
        private bool m_bNoPrompt;
        /// <summary>
        /// Number of doIdleTimeProcessing posts made by queueIdleTimeProcessing; posting stops once
        /// it reaches three, and a negative value is treated as zero.
        /// </summary>
        private int m_QueuedIdleRequestCount;
        private bool m_SuspendIdleProcessing;
        /// <summary>
        /// Host commands keyed by name, case-insensitive; submenu commands are stored under their
        /// numeric id written as an invariant decimal string.
        /// </summary>
        private Dictionary<string, RoutedCommand> m_ELRORIACommands;
        private Dictionary<string, RoutedCommand> m_ELRORIAToWPFCommandMap;
        /// <summary>
        /// Reverse map from a WPF edit command to its host numeric id and host command name.
        /// </summary>
        private Dictionary<RoutedCommand, KeyValuePair<int, string>> m_WPFToELRORIACommandMap;
        /// <summary>
        /// Pending IdleRequest objects, created on first enqueue and guarded by
        /// m_IdleRequestSyncLock.
        /// </summary>
        private Queue m_QueuedIdleRequests;
        private ShellRequestRouter m_ShellRequestRouter;
        private OleFlags m_oleFlag;
        private unsafe void* m_hDevNames;
        private unsafe void* m_hDevMode;
        private bool? m_showMenuHintToast;
        private string m_ELRORIARunnerArg;
        private string m_ExtensionLocArg;
        private int m_ELRORIAInstance;
        /// <summary>
        /// Set by the constructor, so Instance returns the most recently constructed WpfApp.
        /// </summary>
        private static WpfApp s_TheApp;
        private bool m_StopProcessMessage;
        private double m_SmallControlFontRatio;

        public static string ShellTopic = "ELRORIAShellTopic.18";
        /// <summary>
        /// Static lock object shared by enqueueIdleRequest and processPendingIdleRequests, so the
        /// queue can be filled from any thread.
        /// </summary>
        private static object m_IdleRequestSyncLock = new object();

        /// <summary>
        /// Fields are reset before initELRORIAToWPFCommandMaps runs so that its null checks build
        /// both maps; it does not touch m_ELRORIACommands, which is therefore created only
        /// afterwards.
        /// </summary>
        public unsafe WpfApp ()
        {
            this.m_bActivatedOnce = false;
            this.m_bIsActive = false;
            this.m_bClosing = false;
            this.m_bNoPrompt = false;
            this.m_QueuedIdleRequestCount = 0;
            this.m_SuspendIdleProcessing = false;
            this.m_oleFlag = OleFlags.None;
            this.m_ELRORIAInstance = 1;
            s_TheApp = this;
            this.m_ELRORIAToWPFCommandMap = null;
            this.m_WPFToELRORIACommandMap = null;
            this.m_hDevNames = null;
            this.m_hDevMode = null;
            SmallControlFontRatio = 1.0;
            this.initELRORIAToWPFCommandMaps();
            // With OnExplicitShutdown, closing every window does not end the application; it runs
            // until Shutdown is called.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            this.m_ELRORIACommands = new global::System.Collections.Generic.Dictionary<string, global::System.Windows.Input.RoutedCommand>(global::System.StringComparer.InvariantCultureIgnoreCase);
            new WindowMgr();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Disposes the router so it no longer delivers requests; the field keeps its reference
        /// afterwards.
        /// </summary>
        private void disposeShellRequestRouter ()
        {
            ShellRequestRouter router = this.m_ShellRequestRouter;
            if (router != null)
                {
                router.Dispose();
                }
            GC.KeepAlive(this);
        }

        protected void Dispose (bool disposing)
        {
            if (disposing)
                {
                this.disposeShellRequestRouter();
                }
        }

        public void Dispose ()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Handlers are combined and removed under a lock on this instance, so registration from
        /// several threads cannot lose a delegate.
        /// </summary>
        public event EventHandler Idle
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
                {
                this.m_Idle = (EventHandler)Delegate.Combine(this.m_Idle, value);
                GC.KeepAlive(this);
                }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
                {
                this.m_Idle = (EventHandler)Delegate.Remove(this.m_Idle, value);
                GC.KeepAlive(this);
                }
        }

        /// <summary>
        /// Copies the delegate first so a handler removed on another thread during the call cannot
        /// leave a null to invoke.
        /// </summary>
        [SpecialName]
        protected void raise_Idle (object value0, EventArgs value1)
        {
            EventHandler a = this.m_Idle;
            if (a != null)
                {
                a.Invoke(value0, value1);
                }
        }

        /// <summary>
        /// Pumps the dispatcher by invoking a no-op synchronously at the given priority, so work
        /// already queued at that or higher priority runs before this returns. It does nothing
        /// until WindowMgr has finished init, while DoEventsLockCount is positive, or when there is
        /// no current application or dispatcher. An InvalidOperationException from Invoke is
        /// swallowed, making the call a no-op.
        /// </summary>
        public static void DoEvents (DispatcherPriority priority)
        {
            if (WindowMgr.Instance.InitComplete && Module1.DoEventsLockCount <= 0 && global::System.Windows.Application.Current != null && global::System.Windows.Application.Current.Dispatcher != null)
                {
                try
                    {
                    global::System.Windows.Threading.Dispatcher a = global::System.Windows.Application.Current.Dispatcher;
                    ThreadStart b = new ThreadStart(Module1.NoOpPlaceholder);
                    a.Invoke(priority, b);
                    }
                catch (global::System.InvalidOperationException)
                    {
                    }
                }
        }

        /// <summary>
        /// Case-insensitive lookup in the host command table; returns null when the name is absent.
        /// </summary>
        private global::System.Windows.Input.RoutedCommand getELRORIACommand (string action)
        {
            global::System.Windows.Input.RoutedCommand jmpcommand = null;
            this.m_ELRORIACommands.TryGetValue(action, out jmpcommand);
            System.GC.KeepAlive(this);
            return jmpcommand;
        }

        /// <summary>
        /// Looks up the WPF edit command for a host name such as "EDIT:COPY"; returns null for
        /// anything outside the six mapped edit actions.
        /// </summary>
        private global::System.Windows.Input.RoutedCommand getMappedWPFCommand (string action)
        {
            global::System.Windows.Input.RoutedCommand routedcommand = null;
            this.m_ELRORIAToWPFCommandMap.TryGetValue(action, out routedcommand);
            System.GC.KeepAlive(this);
            return routedcommand;
        }

        /// <summary>
        /// The WPF edit command that stands for a host command id (30158 gives Copy); null for any
        /// other id.
        /// </summary>
        public global::System.Windows.Input.RoutedCommand getMappedWPFCommand (int nCmdID)
        {
            foreach (KeyValuePair<RoutedCommand, KeyValuePair<int, string>> entry in this.m_WPFToELRORIACommandMap)
                {
                if (entry.Value.Key == nCmdID)
                    {
                    return entry.Key;
                    }
                }
            return null;
        }

        /// <summary>
        /// Runs on the dispatcher at Normal priority when queueRunCallbacks posts it.
        /// </summary>
        protected void doRunCallbacks ()
        {
            Module1.runCallbacksFromInvoked();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The return value is marshalled as a one-byte bool for native callers, as on the other
        /// bool members here. Dictionary.Add throws on a duplicate or null name, so the first
        /// registration under a name wins and later ones return false with the table unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool addELRORIACommand (string name, global::System.Windows.Input.RoutedCommand cmd)
        {
            bool daddjmpcommand = false;
            try
                {
                this.m_ELRORIACommands.Add(name, cmd);
                daddjmpcommand = true;
                }
            catch (global::System.Exception)
                {
                }
            System.GC.KeepAlive(this);
            return daddjmpcommand;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected bool containsELRORIACommand (string name)
        {
            bool dcontainsjmpcommand = this.m_ELRORIACommands.ContainsKey(name);
            System.GC.KeepAlive(this);
            return dcontainsjmpcommand;
        }

        /// <summary>
        /// Builds both edit-command maps once each, guarded by their null checks, and registers the
        /// class command bindings for View along with the F1 help command and its F1 key gesture.
        /// The two maps must stay in step: each WPF edit command appears in both, under the same
        /// host name. The tree-view Return binding at the end sits outside the guards, so it is
        /// registered again on every call.
        /// </summary>
        protected void initELRORIAToWPFCommandMaps ()
        {
            if (this.m_ELRORIAToWPFCommandMap == null)
                {
                this.m_ELRORIAToWPFCommandMap = new global::System.Collections.Generic.Dictionary<string, global::System.Windows.Input.RoutedCommand>(global::System.StringComparer.InvariantCultureIgnoreCase);
                global::System.Windows.Input.RoutedUICommand routeduicommand = global::System.Windows.Input.ApplicationCommands.Undo;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:UNDO", routeduicommand);
                global::System.Windows.Input.RoutedUICommand routeduicommand2 = global::System.Windows.Input.ApplicationCommands.Redo;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:REDO", routeduicommand2);
                global::System.Windows.Input.RoutedUICommand routeduicommand3 = global::System.Windows.Input.ApplicationCommands.Cut;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:CUT", routeduicommand3);
                global::System.Windows.Input.RoutedUICommand routeduicommand4 = global::System.Windows.Input.ApplicationCommands.Copy;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:COPY", routeduicommand4);
                global::System.Windows.Input.RoutedUICommand routeduicommand5 = global::System.Windows.Input.ApplicationCommands.Paste;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:PASTE", routeduicommand5);
                global::System.Windows.Input.RoutedUICommand routeduicommand6 = global::System.Windows.Input.ApplicationCommands.SelectAll;
                this.m_ELRORIAToWPFCommandMap.Add("EDIT:SELECT ALL", routeduicommand6);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.Undo);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.Redo);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.Cut);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.Copy);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.Paste);
                View.registerClassCommandBinding(global::System.Windows.Input.ApplicationCommands.SelectAll);
                View.F1HelpCommand = new global::System.Windows.Input.RoutedCommand("F1Help", typeof(WinHost.View));
                global::System.Windows.Input.CommandBinding commandBinding = new global::System.Windows.Input.CommandBinding(WinHost.View.F1HelpCommand, new global::System.Windows.Input.ExecutedRoutedEventHandler(WinHost.View.executeF1HelpCommand), new global::System.Windows.Input.CanExecuteRoutedEventHandler(WinHost.View.canExecuteF1HelpCommand));
                global::System.Windows.Input.CommandManager.RegisterClassCommandBinding(typeof(WinHost.View), commandBinding);
                global::System.Windows.Input.KeyBinding keyBinding = new global::System.Windows.Input.KeyBinding(WinHost.View.F1HelpCommand, new global::System.Windows.Input.KeyGesture(global::System.Windows.Input.Key.F1));
                global::System.Windows.Input.CommandManager.RegisterClassInputBinding(typeof(WinHost.View), keyBinding);
                }
            // Each entry pairs a host numeric id with the same name used in the forward map, so
            // getMappedELRORIACommand(ApplicationCommands.Copy) yields (30158, "EDIT:COPY").
            if (this.m_WPFToELRORIACommandMap == null)
                {
                this.m_WPFToELRORIACommandMap = new global::System.Collections.Generic.Dictionary<global::System.Windows.Input.RoutedCommand, global::System.Collections.Generic.KeyValuePair<int, string>>();
                global::System.Windows.Input.RoutedUICommand routeduicommand7 = global::System.Windows.Input.ApplicationCommands.Undo;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand7, new global::System.Collections.Generic.KeyValuePair<int, string>(30155, "EDIT:UNDO"));
                global::System.Windows.Input.RoutedUICommand routeduicommand8 = global::System.Windows.Input.ApplicationCommands.Redo;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand8, new global::System.Collections.Generic.KeyValuePair<int, string>(30156, "EDIT:REDO"));
                global::System.Windows.Input.RoutedUICommand routeduicommand9 = global::System.Windows.Input.ApplicationCommands.Cut;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand9, new global::System.Collections.Generic.KeyValuePair<int, string>(30157, "EDIT:CUT"));
                global::System.Windows.Input.RoutedUICommand routeduicommand10 = global::System.Windows.Input.ApplicationCommands.Copy;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand10, new global::System.Collections.Generic.KeyValuePair<int, string>(30158, "EDIT:COPY"));
                global::System.Windows.Input.RoutedUICommand routeduicommand11 = global::System.Windows.Input.ApplicationCommands.Paste;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand11, new global::System.Collections.Generic.KeyValuePair<int, string>(30162, "EDIT:PASTE"));
                global::System.Windows.Input.RoutedUICommand routeduicommand12 = global::System.Windows.Input.ApplicationCommands.SelectAll;
                this.m_WPFToELRORIACommandMap.Add(routeduicommand12, new global::System.Collections.Generic.KeyValuePair<int, string>(30166, "EDIT:SELECT ALL"));
                }
            // Binds the Return key to ApplicationCommands.NotACommand for every
            // ELRORIARadTreeView instance.
            global::System.Windows.Input.CommandManager.RegisterClassInputBinding(typeof(WinHost.CSharp.ELRORIARadTreeView), new global::System.Windows.Input.KeyBinding(global::System.Windows.Input.ApplicationCommands.NotACommand, new global::System.Windows.Input.KeyGesture(global::System.Windows.Input.Key.Return)));
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Posts WindowMgr.initSwitcher at ApplicationIdle the first time only; the flag is set
        /// after posting, so later activations skip it.
        /// </summary>
        protected void firstActivationCheck ()
        {
            if (!this.m_bActivatedOnce)
                {
                global::System.Windows.Threading.Dispatcher dispatcher = WindowMgr.Instance.Dispatcher;
                Action action = new Action(WindowMgr.Instance.initSwitcher);
                dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, action);
                this.m_bActivatedOnce = true;
                }
        }

        /// <summary>
        /// The first-activation check runs before the active flag and the WindowMgr notification,
        /// so the switcher init is queued before any activation handling.
        /// </summary>
        protected override void OnActivated (EventArgs e)
        {
            this.firstActivationCheck();
            this.m_bIsActive = true;
            WindowMgr.Instance.onAppActivated();
            base.OnActivated(e);
        }

        protected override void OnDeactivated (EventArgs e)
        {
            this.m_bIsActive = false;
            WindowMgr.Instance.onAppDeactivated();
            base.OnDeactivated(e);
        }

        /// <summary>
        /// Parses switches in a case-insensitive way, and unknown arguments are ignored. Both
        /// string arguments start as empty strings, so they are never null after startup. When a
        /// switch repeats, the last one wins.
        /// </summary>
        protected override void OnStartup (StartupEventArgs e)
        {
            base.OnStartup(e);
            this.ELRORIARunnerArg = "";
            this.ExtensionLocArg = "";
            if (e.Args.Length > 0)
                {
                for (int i = 0; i < e.Args.Length; i++)
                    {
                    string text = e.Args[i];
                    string text2 = "/JMPRUNNER:";
                    if (text.StartsWith(text2, StringComparison.InvariantCultureIgnoreCase))
                        {
                        // 11 is the length of "/JMPRUNNER:", so "/jmprunner:abc" stores "abc"; a
                        // bare "/JMPRUNNER:" stores an empty string.
                        this.ELRORIARunnerArg = e.Args[i].Substring(11);
                        }
                    string text3 = "/EXTENSIONLOC:";
                    if (text.StartsWith(text3, StringComparison.InvariantCultureIgnoreCase))
                        {
                        // 14 is the length of "/EXTENSIONLOC:", so only the text after the colon
                        // is kept.
                        this.ExtensionLocArg = e.Args[i].Substring(14);
                        }
                    string text4 = "/NOPROMPT";
                    // /NOPROMPT and /NOEXCEPT must match the whole argument, unlike the prefix
                    // switches above.
                    if (text.Equals(text4, StringComparison.InvariantCultureIgnoreCase))
                        {
                        this.m_bNoPrompt = true;
                        }
                    string text5 = "/NOEXCEPT";
                    if (text.Equals(text5, StringComparison.InvariantCultureIgnoreCase))
                        {
                        Module1.NoExceptionHandling = true;
                        }
                    }
                }
            // The theme dictionary comes first: initStaticWpfResources reads its status bar radius.
            ThemeMgr.loadActiveTheme(this);
            this.initStaticWpfResources();
            this.refreshDynamicWpfResources();
            System.GC.KeepAlive(this);
        }

        public static WpfApp Instance
        {
            get
                {
                return s_TheApp;
                }
        }

        public bool StopProcessMessage
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
                {
                return this.m_StopProcessMessage;
                }
            [param: MarshalAs(UnmanagedType.U1)]
            set
                {
                this.m_StopProcessMessage = value;
                }
        }

        public bool isActive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
                {
                return this.m_bIsActive;
                }
        }

        /// <summary>
        /// Posts doIdleTimeProcessing at ApplicationIdle priority, so it runs only after input and
        /// rendering work has drained. The counter caps outstanding posts at three: the first three
        /// calls each post once, and further calls add nothing while the count stays at three. This
        /// method only increments the count.
        /// </summary>
        public void queueIdleTimeProcessing ()
        {
            if (this.m_QueuedIdleRequestCount < 0)
                {
                this.m_QueuedIdleRequestCount = 0;
                }
            int count = this.m_QueuedIdleRequestCount;
            if (count < 3)
                {
                this.m_QueuedIdleRequestCount = count + 1;
                global::System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
                Action action = new Action(this.doIdleTimeProcessing);
                dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, action);
                }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Posted at Normal priority, so callbacks run ahead of idle-time work.
        /// </summary>
        public void queueRunCallbacks ()
        {
            global::System.Windows.Threading.Dispatcher dispatcher = this.Dispatcher;
            Action action = new Action(this.doRunCallbacks);
            dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
            System.GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isClosing ()
        {
            return this.m_bClosing;
        }

        public void setIsClosing ([MarshalAs(UnmanagedType.U1)] bool flag)
        {
            this.m_bClosing = flag;
        }

        /// <summary>
        /// Replaces the automation mode outright; isAutomated, isAutoQuit and isAutoJSLQuit each
        /// test for one exact value, so only one of them can be true at a time.
        /// </summary>
        public void setAutomationFlag (OleFlags flag)
        {
            this.m_oleFlag = flag;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isAutomated ()
        {
            return this.m_oleFlag == OleFlags.Automated;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isAutoQuit ()
        {
            return this.m_oleFlag == OleFlags.AutoQuit;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool isAutoJSLQuit ()
        {
            return this.m_oleFlag == OleFlags.AutoJSLQuit;
        }

        /// <summary>
        /// The shorter overloads fill the unused options with false (and TextImportType.Default
        /// where not given) and forward to the seven-argument overload.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool openDocumentFile (string fullPath, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, TextImportType textImportType)
        {
            return this.openDocumentFile(fullPath, bRecentFile, false, false, false, textImportType, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool openDocumentFile (string fullPath, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bInRunJSL, [MarshalAs(UnmanagedType.U1)] bool bSuppressJSLPreFlightCheck, [MarshalAs(UnmanagedType.U1)] bool bInDebugJSL)
        {
            return this.openDocumentFile(fullPath, bRecentFile, bInRunJSL, bSuppressJSLPreFlightCheck, false, TextImportType.Default, bInDebugJSL);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool openDocumentFile (string fullPath, [MarshalAs(UnmanagedType.U1)] bool bRecentFile, [MarshalAs(UnmanagedType.U1)] bool bInRunJSL, [MarshalAs(UnmanagedType.U1)] bool bInDebugJSL)
        {
            return this.openDocumentFile(fullPath, bRecentFile, bInRunJSL, false, false, TextImportType.Default, bInDebugJSL);
        }

        public void saveSession ()
        {
            Module1.hostSaveSession();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The router passes the raw message bytes as sender rather than itself. Anything that is
        /// not a byte array, or that deserializes to null, is dropped without being queued.
        /// </summary>
        public void processShellRequestFromOtherELRORIA (object sender, EventArgs e)
        {
            byte[] data = sender as byte[];
            if (data != null)
                {
                IdleRequest request = IdleRequest.DeserializeRequest(new MemoryStream(data));
                if (request != null)
                    {
                    this.enqueueIdleRequest(request);
                    }
                }
        }

        /// <summary>
        /// Creates the router on ShellTopic and subscribes to its messages; repeating the call
        /// replaces the stored router without disposing the earlier one.
        /// </summary>
        public void registerForShellRequests ()
        {
            ShellRequestRouter router = new ShellRequestRouter(ShellTopic, true);
            this.m_ShellRequestRouter = router;
            router.MessageReceived += new EventHandler(this.processShellRequestFromOtherELRORIA);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Runs the first-activation check, then brings the router's window to the foreground when
        /// a router exists and its handle is non-null; otherwise it only traces.
        /// </summary>
        public unsafe void activateRouterWindow ()
        {
            this.firstActivationCheck();
            TraceFilter.WriteLine("Shell", "activateRouterWindow");
            ShellRequestRouter router = this.m_ShellRequestRouter;
            if (router != null)
                {
                HWND__* hwnd = (HWND__*)router.Handle.ToPointer();
                if (hwnd != null)
                    {
                    string message = string.Concat("   Activating ", router.Handle);
                    TraceFilter.WriteLine("Shell", message);
                    Module1.SetForegroundWindow(hwnd);
                    }
                }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Enqueues under the static lock and then asks for an idle-time pass, so the request runs
        /// on the dispatcher later and not on the caller's thread. shellEvent must not be null,
        /// because its ToString is called for tracing.
        /// </summary>
        public void enqueueIdleRequest (IdleRequest shellEvent)
        {
            lock (m_IdleRequestSyncLock)
                {
                if (this.m_QueuedIdleRequests == null)
                    {
                    this.m_QueuedIdleRequests = new Queue();
                    }
                TraceFilter.WriteLine("Shell", "enqueueIdleRequest: " + shellEvent.ToString());
                this.m_QueuedIdleRequests.Enqueue(shellEvent);
                this.queueIdleTimeProcessing();
                }
        }

        /// <summary>
        /// Does nothing before the first enqueue or while processing is suspended; both checks
        /// happen outside the lock. The queue is then drained completely under the lock. The
        /// monitor is re-entrant, so an Execute that enqueues on the same thread extends the
        /// current loop. Entries that are not IdleRequest are discarded.
        /// </summary>
        public void processPendingIdleRequests ()
        {
            if (this.m_QueuedIdleRequests != null && !this.m_SuspendIdleProcessing)
                {
                lock (m_IdleRequestSyncLock)
                    {
                    while (this.m_QueuedIdleRequests.Count > 0)
                        {
                        IdleRequest request = this.m_QueuedIdleRequests.Dequeue() as IdleRequest;
                        if (request != null)
                            {
                            TraceFilter.WriteLine("Shell", "Execute idle request: " + request.ToString());
                            request.Execute();
                            if (request.ExitELRORIAAfterProcessing)
                                this.m_QueuedIdleRequests.Enqueue(new ExitELRORIARequest(this.m_bNoPrompt ? SavePromptingMode.NoSave : SavePromptingMode.SaveWithPrompt, false));
                            }
                        }
                    }
                }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// While true, queued requests stay pending; they run on the next
        /// processPendingIdleRequests call after this is set back to false.
        /// </summary>
        public void suspendIdleProcessing ([MarshalAs(UnmanagedType.U1)] bool bSuspend)
        {
            this.m_SuspendIdleProcessing = bSuspend;
        }

        /// <summary>
        /// Returns the live table itself, so callers' changes alter lookups made here.
        /// </summary>
        public Dictionary<string, RoutedCommand> Commands
        {
            get
                {
                return this.m_ELRORIACommands;
                }
        }

        /// <summary>
        /// Creates a host command for an unseen id, caches it under the id's invariant string (1234
        /// becomes "1234") and registers its View class binding. Later calls with the same id
        /// return the cached instance, so each submenu id is bound only once.
        /// </summary>
        public RoutedCommand getSubMenuCommand (int nCmdID)
        {
            string name = nCmdID.ToString(CultureInfo.InvariantCulture);
            RoutedCommand command = this.getELRORIACommand(name);
            if (command == null)
                {
                command = ELRORIACommand.createInstance(nCmdID);
                this.addELRORIACommand(name, command);
                View.registerSubMenuClassCommandBinding(command);
                }
            System.GC.KeepAlive(this);
            return command;
        }

        /// <summary>
        /// The host command of an engine command item, named by its menu path ("ROWS:NEXT SELECTED"):
        /// made with the item's shortcuts and bound to every view the first time; later it takes the
        /// item and its shortcuts anew. An item whose id a WPF edit command stands for (Copy's 30158,
        /// in a menu or a toolbar) gives that command, so text boxes keep their own handling; the
        /// host command holds the item.
        /// </summary>
        public unsafe RoutedCommand getItemCommand (string name, GMenuItem* item)
        {
            ELRORIACommand command = this.getELRORIACommand(name) as ELRORIACommand;
            if (command == null)
                {
                command = ELRORIACommand.createInstance(name, item);
                this.addELRORIACommand(name, command);
                View.registerClassCommandBinding(command);
                }
            else
                {
                command.setItemInfo(item);
                command.registerInputGestures();
                }
            return this.getMappedWPFCommand(item->CommandID) ?? command;
        }

        /// <summary>
        /// Returns (-1, "") for any command not in the six-entry reverse map.
        /// </summary>
        public KeyValuePair<int, string> getMappedELRORIACommand (RoutedCommand cmd)
        {
            KeyValuePair<int, string> notFound = new KeyValuePair<int, string>(-1, "");
            KeyValuePair<int, string> mapped;
            if (!this.m_WPFToELRORIACommandMap.TryGetValue(cmd, out mapped))
                {
                mapped = notFound;
                }
            System.GC.KeepAlive(this);
            return mapped;
        }

        /// <summary>
        /// Host commands take precedence over the mapped WPF edit commands, so a host command
        /// registered as "EDIT:COPY" hides ApplicationCommands.Copy here; null when neither table
        /// has the name.
        /// </summary>
        public RoutedCommand getCommand (string action)
        {
            RoutedCommand command = this.getELRORIACommand(action);
            if (command == null)
                {
                command = this.getMappedWPFCommand(action);
                }
            return command;
        }

        public void onRevertToFactoryDefaults ()
        {
            this.discardPortableMenuItems();
        }

        /// <summary>
        /// Clears shortcut gestures and item info only on ELRORIACommand entries; other
        /// RoutedCommand values in the table keep their gestures.
        /// </summary>
        public unsafe void discardPortableMenuItems ()
        {
            foreach (RoutedCommand value in this.m_ELRORIACommands.Values)
                {
                ELRORIACommand command = value as ELRORIACommand;
                if (command != null)
                    {
                    command.InputGestures.Clear();
                    command.setItemInfo(null);
                    }
                }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Each default is added only when the command exists and has no gestures, so shortcuts
        /// already assigned are kept. The defaults are F7 for next selected, F6 for previous
        /// selected, Ctrl+E for exclude/unexclude and Ctrl+Shift+W for select where.
        /// </summary>
        public void setDefaultPortableAccelerators ()
        {
            ELRORIACommand nextSelected = this.getELRORIACommand("ROWS:NEXT SELECTED") as ELRORIACommand;
            if (nextSelected != null && nextSelected.InputGestures.Count == 0)
                {
                nextSelected.InputGestures.Add(new KeyGesture(Key.F7, ModifierKeys.None));
                }
            ELRORIACommand previousSelected = this.getELRORIACommand("ROWS:PREVIOUS SELECTED") as ELRORIACommand;
            if (previousSelected != null && previousSelected.InputGestures.Count == 0)
                {
                previousSelected.InputGestures.Add(new KeyGesture(Key.F6, ModifierKeys.None));
                }
            ELRORIACommand excludeUnexclude = this.getELRORIACommand("ROWS:EXCLUDE/UNEXCLUDE") as ELRORIACommand;
            if (excludeUnexclude != null && excludeUnexclude.InputGestures.Count == 0)
                {
                excludeUnexclude.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
                }
            ELRORIACommand selectWhere = this.getELRORIACommand("ROWS:ROW SELECTION:SELECT WHERE") as ELRORIACommand;
            if (selectWhere != null && selectWhere.InputGestures.Count == 0)
                {
                selectWhere.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control | ModifierKeys.Shift));
                }
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// The typed finders cast FindResource's result directly, so a key of the wrong type throws
        /// InvalidCastException; FindResource itself throws when the key is not found.
        /// </summary>
        public object findResource (object key)
        {
            return this.FindResource(key);
        }

        public Brush findBrush (object key)
        {
            return (Brush)this.FindResource(key);
        }

        public Color findColor (object key)
        {
            return (Color)this.FindResource(key);
        }

        public Style findStyle (object key)
        {
            return (Style)this.FindResource(key);
        }

        public ControlTemplate findControlTemplate (object key)
        {
            return (ControlTemplate)this.FindResource(key);
        }

        public double findDouble (object key)
        {
            return (double)this.FindResource(key);
        }

        /// <summary>
        /// When GetWindowsVersionLevel returns 0, the status-bar corner radius is replaced by the
        /// "StatusBarCornerRadiusWin10" resource; other levels keep the existing value.
        /// </summary>
        public void initStaticWpfResources ()
        {
            this.Resources["HostControlsAreHitTestVisible"] = true;
            this.Resources["HostScrollPanningMode"] = PanningMode.Both;
            if (Module1.GetWindowsVersionLevel() == 0)
                {
                this.Resources["StatusBarCornerRadius"] = this.Resources["StatusBarCornerRadiusWin10"];
                }
            this.Resources["ToolbarLabelVisibility"] = Visibility.Visible;
            this.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new System.Uri("/calrera;component/Themes/calrera.xaml", System.UriKind.Relative) });
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Fonts are refreshed before brushes, and both before the dynamic icons are reset.
        /// </summary>
        public void refreshDynamicWpfResources ()
        {
            this.refreshAllDynamicFontResources();
            this.refreshAllDynamicBrushResources();
            Module1.ResetDynamicIcons();
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Sets the small font as a fraction of the normal control font, for example 11 / 12.5 =
        /// 0.88. A size of zero or less falls back to 0.88. Both resources must hold boxed doubles,
        /// or the unboxing casts throw.
        /// </summary>
        public void updateSmallFontRatio ()
        {
            double smallFontSize = (double)this.Resources["JControlSmallFont_FontSize"];
            double fontSize = (double)this.Resources["JControlFont_FontSize"];
            if (fontSize > 0.0)
                {
                SmallControlFontRatio = smallFontSize / fontSize;
                }
            else
                {
                SmallControlFontRatio = 0.88;
                }
        }

        /// <summary>
        /// Returns the stored printer handles as raw pointers; the constructor sets both to null
        /// and this class never assigns them again.
        /// </summary>
        public unsafe void* getAppDevNames ()
        {
            return this.m_hDevNames;
        }

        public unsafe void* getAppDevMode ()
        {
            return this.m_hDevMode;
        }

        /// <summary>
        /// Collects, waits for finalizers, then collects again so objects released by those
        /// finalizers are reclaimed in the same call.
        /// </summary>
        public void doGarbageCollect ()
        {
            GC.Collect(3);
            GC.WaitForPendingFinalizers();
            GC.Collect(3);
            System.GC.KeepAlive(this);
        }

        public void checkForUpdates (object sender, EventArgs e)
        {
            Module1.checkForUpdatedVersionSimple();
            System.GC.KeepAlive(this);
        }

        public string ELRORIARunnerArg
        {
            get
                {
                return this.m_ELRORIARunnerArg;
                }
            private set
                {
                this.m_ELRORIARunnerArg = value;
                }
        }

        public string ExtensionLocArg
        {
            get
                {
                return this.m_ExtensionLocArg;
                }
            private set
                {
                this.m_ExtensionLocArg = value;
                }
        }

        /// <summary>
        /// Reports 1 when no router is registered; otherwise the router's count of registered
        /// instances.
        /// </summary>
        public int liveInstanceCount ()
        {
            ShellRequestRouter router = this.m_ShellRequestRouter;
            if (router == null)
                {
                return 1;
                }
            int count = router.CountRegisteredInstances();
            System.GC.KeepAlive(this);
            return count;
        }

        public int ELRORIAInstance
        {
            get
                {
                return this.m_ELRORIAInstance;
                }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool NoPrompt ()
        {
            return this.m_bNoPrompt;
        }

        public double SmallControlFontRatio
        {
            get
                {
                return this.m_SmallControlFontRatio;
                }
            set
                {
                this.m_SmallControlFontRatio = value;
                }
        }

        /// <summary>
        /// Scoped override of the automation mode, meant for a using block. The field initializer
        /// runs before the constructor body, so the previous mode is captured before it is
        /// overwritten, and Dispose restores it. Nested scopes must be disposed in reverse order,
        /// or an outer restore can be undone by an inner one.
        /// </summary>
        public class PushAutomationFlags : IDisposable
        {
            public OleFlags mSaveFlags = WpfApp.Instance.m_oleFlag;

            public PushAutomationFlags (OleFlags flags)
            {
                WpfApp.Instance.m_oleFlag = flags;
            }

            protected virtual void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                    {
                    WpfApp.Instance.m_oleFlag = this.mSaveFlags;
                    }
            }

            public void Dispose ()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
