/*
 * Declares a COM-visible interface dispatched through IDispatch, so late-bound callers can reach
 * these members by name at run time. Only simple types cross the boundary: bool, int, double,
 * string, object and two-dimensional double arrays.
 */
using System;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Extensibility;

namespace PrileNo
{
    /// <summary>
    /// The COM-side of the AMO Profiler Editor Add-In itself.
    /// This interfaces with the COM-compatible host user interface
    /// application in this case, Excel.
    /// </summary>
    [ComVisible( true )]
    [Guid( "971F25D0-A43A-4BB5-8428-0075076B0BC7" ), InterfaceType( ComInterfaceType.InterfaceIsIDispatch )]
    public interface IAddInExports
    {
        bool Initialize();

        /// <summary>
        /// The object result reaches a late-bound caller as a VARIANT.
        /// </summary>
        object GetModels();

        string GetModelNames();
        int    GetModelCount();

        string GetLastError();

        bool CalculateResponse();

        bool   SetCurrentModel( string model );
        bool   SetConstraints( string sConstraints );
        string GetConstraints();

        /// <summary>
        /// Both the argument and the result are two-dimensional double arrays, which COM passes as
        /// SAFEARRAYs, so a whole block of values crosses in one call.
        /// </summary>
        double[,] predictGroup( double[,] xTerms );

        /// <summary>
        /// Inputs are addressed by an int index, with this count alongside the per-index getters
        /// and the setter.
        /// </summary>
        int    GetNumInputs();
        string GetInputLabel( int idx );
        double GetInputMin( int idx );
        double GetInputMax( int idx );
        double GetInputInitial( int idx );
        string GetInputRangeName( int idx );
        bool   SetInputValue( int idx, double inValue );

        int    GetNumResponses();
        string GetResponseLabel( int idx );
        double GetResponseMin( int idx );
        double GetResponseMax( int idx );
        double GetResponseInitial( int idx );
        string GetResponseRangeName( int idx );
        double GetResponseValue( int idx );
    }
}
