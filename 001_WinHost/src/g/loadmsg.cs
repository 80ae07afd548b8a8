using System;
using System.Runtime.Serialization;
using System.Threading;

namespace g {
  /// <summary>
  /// The exception that is thrown when an error occurs while loading the static data of a C++ module.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The <see cref="ModuleLoadException" /> exception is thrown when an error occurs while loading
  /// the static data of a C++ module.
  /// </para>
  /// </remarks>
  [Serializable]
  class ModuleLoadException : Exception {
    /// <summary>
    /// The string value that prefixes any nested exception. This member is constant.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    ///<exclude/>
    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) {}

    ///<overload>Initialize a new instance of the <see cref="ModuleLoadException" /> class.</overload>
    /// <summary>
    /// Initialize a new instance of the <see cref="ModuleLoadException" /> class to the specified
    /// values for <see cref="Exception.Message" /> and <see cref="Exception.InnerException" />.
    /// </summary>
    /// <param name="message">The message that indicates the reason for this exception.</param>
    /// <param name="innerException"> The exception that is the root cause of this exception.</param>
    /// <seealso cref="Message" />
    /// <seealso cref="InnerException" />
    public ModuleLoadException(string message, Exception innerException) : base(message, innerException) {}

    /// <summary>
    /// Initialize a new instance of the <see cref="ModuleLoadException" /> class to the specified <paramref name="message" />.
    /// </summary>
    /// <param name="message">The message that indicates the reason for this exception.</param>
    /// <seealso cref="Message" />
    public ModuleLoadException(string message) : base(message) {}
  }


  /// <summary>
  /// The exception that is thrown when an error occurs while loading the static data of a C++ module
  /// and a nested exception occurs inside a catch block of the module loader.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The <see cref="ModuleLoadExceptionHandlerException" /> exception is thrown when an error occurs
  /// while loading the static data of a C++ module and a nested exception occurs inside a
  /// catch block of the module loader.
  /// </para>
  /// </remarks>
  [Serializable]
  class ModuleLoadExceptionHandlerException : ModuleLoadException {
    /// <summary>
    /// Holds the exception raised inside the loader's catch block, kept apart from the inner
    /// exception that started the failure.
    /// </summary>
    private Exception nestedException;
    /// <summary>
    /// The placeholders are the type name, the message, the primary exception text and the nested
    /// exception text.
    /// </summary>
    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

    ///<exclude/>
    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context) {
      // Reads the same key that GetObjectData writes, so the nested exception survives a
      // serialization round trip.
      nestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
    }

    ///<overload>Initialize a new instance of the <see cref="ModuleLoadExceptionHandlerException" /> class.</overload>
    /// <summary>
    /// Initialize a new instance of the <see cref="ModuleLoadExceptionHandlerException" /> class to the
    /// specified values for <see cref="Message" />, <see cref="InnerException" />, and
    /// <see cref="NestedException" />.
    /// </summary>
    /// <param name="message">The message that indicates the reason for this exception.</param>
    /// <param name="innerException">The exception that is the root cause of this exception.</param>
    /// <param name="nestedException">The exception that is the root cause of <paramref name="innerException" />.</param>
    /// <seealso cref="Message" />
    /// <seealso cref="InnerException" />
    /// <seealso cref="NestedException" />
    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
        : base(message, innerException) {
      this.nestedException = nestedException;
    }

    /// <summary>
    /// The exception that is the root cause of the exception that is the root cause of this exception.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="NestedException" /> provides a mechanism for tracing back to the root
    /// cause of an exception that is the root cause of this exception. For more information
    /// about the root cause exceptions, see <see cref="Exception.InnerException" />.
    /// </para>
    ///</remarks>
    public Exception NestedException{ get { return nestedException; } set { nestedException = value; } }

    /// <summary>
    /// Creates and returns a string presentation of the current <see cref="ModuleLoadException" />,
    /// including the <see cref="NestedException" />. The <see cref="Type">type name</see> of the <see
    /// cref="ModuleLoadException" /> automatically precedes the string.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This method overrides <see cref="Exception.ToString" />. If <see
    /// cref="Exception.InnerException" /> is not <see langword="null" />, the
    /// <see cref="Exception.StackTrace" /> presented for that property may not be the
    /// same as the <see cref="Exception.StackTrace">stack trace</see> for this class.
    /// </para>
    /// </remarks>
    /// <returns>A <see cref="string" /> containing a string presentation of the current object.</returns>
    public override string ToString() {
      // A missing inner or nested exception shows as an empty section, so ToString never fails on
      // null parts.
      string innerExceptionString = InnerException != null ? InnerException.ToString() : string.Empty;
      string nestedExceptionString = NestedException != null ? NestedException.ToString() : string.Empty;
      return string.Format(formatString, GetType(), (Message != null ? Message : string.Empty), (innerExceptionString != null ? innerExceptionString : string.Empty), (nestedExceptionString != null ? nestedExceptionString : string.Empty));
    }

    ///<exclude/>
    [System.Security.SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
      base.GetObjectData(info, context);
      // Has to be stored after the base data and under the same key the serialization constructor
      // reads.
      info.AddValue("NestedException", NestedException, typeof(Exception));
    }
  }

  /// <summary>
  /// A stack of cleanup handlers that run when the app domain unloads or the process exits.
  /// </summary>
  class ModuleUninitializer : System.Collections.Stack {
    /// <summary>
    /// Created by the static constructor before first use, so only one instance ever subscribes to
    /// the unload events.
    /// </summary>
    internal static ModuleUninitializer _ModuleUninitializer;
    private static object @lock = new object();

    [System.Security.SecurityCritical]
    static ModuleUninitializer() {
      _ModuleUninitializer = new ModuleUninitializer();
    }

    [System.Security.SecuritySafeCritical]
    private ModuleUninitializer() {
      // One handler serves both events, so in a process that sees both, every registered handler
      // may run twice.
      System.EventHandler handler = new System.EventHandler(SingletonDomainUnload);
      AppDomain.CurrentDomain.DomainUnload += handler;
      AppDomain.CurrentDomain.ProcessExit += handler;
    }

    [System.Security.SecuritySafeCritical]
    internal void AddHandler(System.EventHandler handler) {
      bool lockTaken = false;
        // The constrained region prepares the finally block ahead of time, so the lock is released
        // even under resource pressure.
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref lockTaken);
            // Prepares the delegate when it is registered, so it can still be called late during
            // shutdown.
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);
        }
        finally {
        // Releases the lock only if Enter actually took it, so a failed Enter does not lead to an
        // unbalanced Exit.
        if (lockTaken) Monitor.Exit(@lock);
      }
    }

    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    private void SingletonDomainUnload(object source, EventArgs arguments) {
      bool lockTaken = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref lockTaken);
            // A Stack enumerates from newest to oldest, so handlers run in reverse order of
            // registration.
            foreach (System.EventHandler eventFunction in this) {
                eventFunction(source, arguments);
            }
        }
        finally {
        if (lockTaken) Monitor.Exit(@lock);
      }
    }
  }


}
