// Stand-in: the ELRORIA automation server (ELRORIA.Application) as the Excel add-in drives it. It does
// none of the program's work; it keeps its state and records each call it is asked, in order, so a
// caller can see what the add-in asked of it.
using System.Collections.Generic;

namespace ELRORIA
{
    public class Application
    {
        /// <summary>Every call, e.g. "Activate()" or "RunCommand(...)", in the order asked.</summary>
        public readonly List<string> Asked = new List<string>();
        bool visible;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Asked.Add("Visible = " + value); }
        }

        public void Activate() => Asked.Add("Activate()");

        public void ShowStartupWindow() => Asked.Add("ShowStartupWindow()");

        public void ShowLogHonorPreferences() => Asked.Add("ShowLogHonorPreferences()");

        public void EnableInteractiveMode(bool enable) => Asked.Add("EnableInteractiveMode(" + enable + ")");

        public void RunCommand(string script) => Asked.Add("RunCommand(" + script + ")");
    }
}
