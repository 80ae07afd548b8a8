/*
 * Defines requests that one instance serializes and sends to another, each with an Execute that
 * carries it out. Each request writes a string kind, then the ExitELRORIAAfterProcessing flag,
 * then its own fields. DeserializeRequest reads the kind and the flag and looks the kind up in a
 * static table of registered types. It creates that type with its parameterless constructor and
 * lets it read its fields back in the order it wrote them. SendToFirstMember serializes into
 * native memory and sends it through ShellRequestRouter on the shell topic, returning false when
 * anything throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using WinHost.CSharp;
using WinHost.Util;

namespace WinHost
{
  internal class IdleRequest
  {
    /// <summary>
    /// Written before each request's own fields and restored after them, so subclasses never handle
    /// it.
    /// </summary>
    public bool ExitELRORIAAfterProcessing;
    /// <summary>
    /// Maps the kind string to the type to create. A kind missing here, including the base
    /// "IdleRequest", deserializes to null, so each new request type needs an entry and a public
    /// parameterless constructor.
    /// </summary>
    protected static Dictionary<string, Type> RequestTypes = new Dictionary<string, Type>();
    static IdleRequest()
    {
      RequestTypes.Add("ShellOpenFileRequest", typeof(ShellOpenFileRequest));
      RequestTypes.Add("ExitELRORIARequest", typeof(ExitELRORIARequest));
      RequestTypes.Add("ShowTipOfTheDayRequest", typeof(ShowTipOfTheDayRequest));
      RequestTypes.Add("ShellUrlRequest", typeof(ShellUrlRequest));
      RequestTypes.Add("ShellNewScriptRequest", typeof(ShellNewScriptRequest));
      RequestTypes.Add("ShellNewDataTableRequest", typeof(ShellNewDataTableRequest));
      RequestTypes.Add("ShellPrintFileToRequest", typeof(ShellPrintFileToRequest));
      RequestTypes.Add("ShellPrintFileRequest", typeof(ShellPrintFileRequest));
    }
    public IdleRequest()
    {
    }
    /// <summary>
    /// The base does nothing; each subclass performs its request here.
    /// </summary>
    public virtual void Execute()
    {
    }
    /// <summary>
    /// True only when the router reports the send succeeded. Any exception, including one from
    /// serializing, gives false.
    /// </summary>
    public static bool SendToFirstMember(IdleRequest request)
    {
      var sent = false;
      try
      {
        // Serialize the request.
        var ms = new MemoryStream();
        SerializeRequest(request, ms);
        ms.Flush();

        // A zero length skips sending, leaving the result false.
        var len = (int)ms.Length;
        if (len > 0)
        {
          var bytes = new byte[len];
          ms.Seek(0, SeekOrigin.Begin);
          ms.Read(bytes, 0, len);

          // The bytes are copied into CoTaskMem memory because COPYDATASTRUCT carries a raw
          // pointer, not a managed array.
          var ptr = Marshal.AllocCoTaskMem(len);
          Marshal.Copy(bytes, 0, ptr, len);

          var cds = new NativeExternal.COPYDATASTRUCT();
          cds.cbData = len;
          // No numeric tag is used; the receiver learns the request type from the kind string.
          cds.dwData = IntPtr.Zero;
          cds.lpData = ptr;

          // Send the serialized request via WM_COPYDATA.
          var sender = new ShellRequestRouter(WpfApp.ShellTopic, false);
          sent = sender.SendToFirstMember(cds);

          // Release native memory.
          if (ptr != IntPtr.Zero)
            Marshal.FreeCoTaskMem(ptr);
        }
      }
      catch (Exception)
      {
        sent = false;
      }

      return sent;
    }
    //
    // NOTE: The KIND of request is serialized as string to make the
    //       protocol more resilient to code changes.
    //
    public static void SerializeRequest(IdleRequest request, Stream stream)
    {
      // The kind goes out length-prefixed. For example, "ShellNewScriptRequest" is 21 characters,
      // written as one length byte of 21 and its 21 bytes, then one byte for the flag: 23 bytes
      // for a request with no fields. The writer is flushed, not disposed, so the stream stays
      // open for the caller.
      var writer = new BinaryWriter(stream);
      var kind = request.Kind();
      writer.Write(kind);
      writer.Write(request.ExitELRORIAAfterProcessing);
      request.Searialize(writer);
      writer.Flush();
    }
    public static IdleRequest DeserializeRequest(Stream stream)
    {
      IdleRequest request = null;

      try
      {
        var reader = new BinaryReader(stream);
        // Reads in the order SerializeRequest wrote: kind, flag, then the type's own fields.
        var kind = reader.ReadString();

        var exitELRORIAAfterProcessing = reader.ReadBoolean();

        // The flag is already consumed, so an unknown kind returns null without reading further.
        if (!RequestTypes.ContainsKey(kind))
          return request;

        request = Activator.CreateInstance(RequestTypes[kind]) as IdleRequest;
        if (request != null)
        {
          request.Deserialize(reader);
          // The flag is set after Deserialize, so a subclass's reading can't overwrite it.
          request.ExitELRORIAAfterProcessing = exitELRORIAAfterProcessing;
        }
      }
      catch (Exception)
      {
        // Any read failure, such as a truncated stream, gives null rather than a partly filled
        // request.
        request = null;
      }
      return request;
    }
    protected virtual string Kind() { return "IdleRequest"; }
    protected virtual void Searialize(BinaryWriter writer) { }
    protected virtual void Deserialize(BinaryReader reader) { }
  }

  internal sealed class ShellOpenFileRequest : IdleRequest
  {
    public string Filename;
    public bool RunJSL;
    public ShellOpenFileRequest(string filename, bool bRunJSL)
    {
      Filename = filename;
      RunJSL = bRunJSL;
    }
    public ShellOpenFileRequest()
    {
    }
    public sealed override void Execute()
    {
      bool runAsCrimson = false;
      // Autorun is allowed when the request asks for it or when the PREF_AUTORUN preference reads
      // nonzero.
      bool allowAutorun = RunJSL || (Module1.pref((int)METAPREF.PREF_AUTORUN, 0) != 0);
      // Only the name of an existing file is made absolute. A name that isn't an existing file
      // passes on unchanged, and a path GetFullPath rejects ends the request without opening
      // anything.
      if (File.Exists(Filename))
      {
        try
        {
          var fullPath = Path.GetFullPath(Filename);
          // This replaces the stored name, so ToString afterwards shows the full path.
          Filename = fullPath;
        }
        catch (Exception)
        {
          GC.KeepAlive(this);
          return;
        }
      }
      WpfApp.Instance.openDocumentFile(Filename, runAsCrimson, allowAutorun, false);
      GC.KeepAlive(this);
    }
    public sealed override string ToString()
    {
      var description = string.Format("Open {0}", Filename);
      GC.KeepAlive(this);
      return description;
    }
    protected sealed override string Kind() { return "ShellOpenFileRequest"; }
    protected sealed override void Searialize(BinaryWriter stream)
    {
      // The order must match Deserialize. BinaryWriter throws on a null string, which
      // SendToFirstMember turns into false.
      stream.Write(Filename);
      stream.Write(RunJSL);
      GC.KeepAlive(this);
    }
    protected sealed override void Deserialize(BinaryReader stream)
    {
      Filename = stream.ReadString();
      RunJSL = stream.ReadBoolean();
      GC.KeepAlive(this);
    }
  }

  internal sealed class ShellPrintFileRequest : IdleRequest
  {
    public string Filename;
    public ShellPrintFileRequest(string filename)
    {
      Filename = filename;
    }
    public ShellPrintFileRequest()
    {
    }
    public sealed override void Execute()
    {
      TraceFilter.NotImplemented("WpfApp::processPendingShellRequests(PrintFile)", false);
      GC.KeepAlive(this);
    }
    public sealed override string ToString()
    {
      var description = string.Format("Print {0} To Default Printer", Filename);
      GC.KeepAlive(this);
      return description;
    }
    protected sealed override string Kind() { return "ShellPrintFileRequest"; }
    protected sealed override void Searialize(BinaryWriter stream)
    {
      // Just the file name; a null Filename throws, as for the open request.
      stream.Write(Filename);
      GC.KeepAlive(this);
    }
    protected sealed override void Deserialize(BinaryReader stream)
    {
      Filename = stream.ReadString();
      GC.KeepAlive(this);
    }
  }

  internal sealed class ShellPrintFileToRequest : IdleRequest
  {
    public string Filename;
    public string Printer;
    public string Port;
    public string Driver;
    public ShellPrintFileToRequest(string filename, string printer, string port, string driver)
    {
      Filename = filename;
      Printer = printer;
      Port = port;
      Driver = driver;
    }
    public ShellPrintFileToRequest()
    {
    }
    public sealed override void Execute()
    {
      TraceFilter.NotImplemented("WpfApp::processPendingIdleRequests(PrintFileTo)", false);
      GC.KeepAlive(this);
    }
    public sealed override string ToString()
    {
      var description = string.Format("Print {0} To {1} on port {2} using driver {3}",
        Filename, Printer, Port, Driver);
      GC.KeepAlive(this);
      return description;
    }
    protected sealed override string Kind() { return "ShellPrintFileToRequest"; }
    protected sealed override void Searialize(BinaryWriter stream)
    {
      // Four strings in a fixed order that Deserialize reads back the same way; a null in any of
      // them throws.
      stream.Write(Filename);
      stream.Write(Printer);
      stream.Write(Port);
      stream.Write(Driver);
      GC.KeepAlive(this);
    }
    protected sealed override void Deserialize(BinaryReader stream)
    {
      Filename = stream.ReadString();
      Printer = stream.ReadString();
      Port = stream.ReadString();
      Driver = stream.ReadString();
      GC.KeepAlive(this);
    }
  }

  internal sealed class ShellNewDataTableRequest : IdleRequest
  {
    public ShellNewDataTableRequest()
    {
    }
    public sealed override void Execute()
    {
      Module1.newDataTableWindow();
    }
    public sealed override string ToString()
    {
      return "New Data Table";
    }
    /// <summary>
    /// Only the kind is sent.
    /// </summary>
    protected sealed override string Kind() { return "ShellNewDataTableRequest"; }
  }

  internal sealed class ShellNewScriptRequest : IdleRequest
  {
    public ShellNewScriptRequest()
    {
    }
    public sealed override void Execute()
    {
      Module1.newScriptWindow();
    }
    public sealed override string ToString()
    {
      return "New Script";
    }
    /// <summary>
    /// Like the data-table request, nothing follows the kind and flag.
    /// </summary>
    protected sealed override string Kind() { return "ShellNewScriptRequest"; }
  }

  internal sealed class ShellUrlRequest : IdleRequest
  {
    public string URL;
    public ShellUrlRequest(string url)
    {
      URL = url;
    }
    public ShellUrlRequest()
    {
    }
    /// <summary>
    /// The URL goes to the engine's open, as a file name does; it is not added to the recent files
    /// and runs no script.
    /// </summary>
    public sealed override void Execute()
    {
      WpfApp.Instance.openDocumentFile(URL, false, false, false);
    }
    public sealed override string ToString()
    {
      return "URL Scheme";
    }
    protected sealed override string Kind() { return "ShellUrlRequest"; }
    protected sealed override void Searialize(BinaryWriter writer)
    {
      // A null URL throws here, so the request is not sent.
      writer.Write(URL);
      GC.KeepAlive(this);
    }
    protected sealed override void Deserialize(BinaryReader reader)
    {
      URL = reader.ReadString();
      GC.KeepAlive(this);
    }
  }

  internal sealed class ShowTipOfTheDayRequest : IdleRequest
  {
    public ShowTipOfTheDayRequest()
    {
    }
    /// <summary>
    /// Creates the one tip view, or brings it forward, and hands the tip of the day's resource to
    /// the engine through the index rule of the other jxr calls.
    /// </summary>
    public sealed override unsafe void Execute()
    {
      TipView.showTipOfTheDay();
      Module1.NavigateToIndex(null, (int)XR.XR_TIP_OF_THE_DAY);
    }
    /// <summary>
    /// No fields are written; only the kind and flag go out.
    /// </summary>
    protected sealed override string Kind() { return "ShowTipOfTheDayRequest"; }
  }

  internal sealed class ExitELRORIARequest : IdleRequest
  {
    private SavePromptingMode m_SavePromptingMode;
    private bool m_ServerShutdown;

    public ExitELRORIARequest(SavePromptingMode savePromptingMode, bool bServerShutdown)
    {
      m_SavePromptingMode = savePromptingMode;
      m_ServerShutdown = bServerShutdown;
    }
    public ExitELRORIARequest()
    {
    }
    /// <summary>
    /// Marks the application closing, so the home window closes instead of hiding, and closes
    /// every view with the requested save prompting; when none is left open (no close was
    /// cancelled) the application shuts down, else it is no longer closing.
    /// </summary>
    public sealed override void Execute()
    {
      // The list is copied first, since closing removes views from ViewListCreationOrder, which
      // the count check after the close relies on.
      var views = new List<View>(WindowMgr.Instance.ViewListCreationOrder);
      WpfApp.Instance.setIsClosing(true);
      WindowMgr.Instance.closeAllWindows(views, m_SavePromptingMode, true);
      if (WindowMgr.Instance.ViewListCreationOrder.Count == 0)
        WpfApp.Instance.Shutdown();
      else
        WpfApp.Instance.setIsClosing(false);
    }
    public sealed override string ToString()
    {
      return "Exit";
    }
    protected sealed override string Kind() { return "ExitELRORIARequest"; }
    protected sealed override void Searialize(BinaryWriter writer)
    {
      // The enum travels as a 32-bit integer and is cast back on reading, so a number outside the
      // enum's values still deserializes.
      writer.Write((Int32)m_SavePromptingMode);
      writer.Write(m_ServerShutdown);
    }
    protected sealed override void Deserialize(BinaryReader reader)
    {
      m_SavePromptingMode = (SavePromptingMode)reader.ReadInt32();
      m_ServerShutdown = reader.ReadBoolean();
    }
  }
}
