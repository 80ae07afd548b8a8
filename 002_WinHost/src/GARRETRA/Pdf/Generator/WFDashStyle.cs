// Pen's dash style is the WinForms (GDI+) one, named WFDashStyle beside WPF's DashStyle, as Font.cs
// names the WPF font types WpfFontStyles and WpfFontWeights.
global using WFDashStyle = System.Drawing.Drawing2D.DashStyle;
