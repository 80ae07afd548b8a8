using System;
using System.IO;

namespace ELRORIA.InstallInfo
{
    /// <summary>
    /// Reads the machine type from the PE header of an executable or DLL.
    /// </summary>
    internal static class GetExeArchitecture
    {
        /// <summary>
        /// Follows e_lfanew at 0x3C to the "PE\0\0" signature and returns the Machine field after
        /// it. A missing, short or non-PE file throws; callers catch.
        /// </summary>
        internal static NativeMethods.MachineType ExaminePE(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                fs.Seek(0x3C, SeekOrigin.Begin);
                int peOffset = br.ReadInt32();
                fs.Seek(peOffset, SeekOrigin.Begin);
                if (br.ReadUInt32() != 0x00004550)
                    throw new BadImageFormatException("No PE signature", path);
                return (NativeMethods.MachineType)br.ReadUInt16();
            }
        }
    }
}
