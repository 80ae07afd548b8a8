/*
 * Writes PDF bytes to an output stream through a BinaryWriter without throwing on common write
 * errors. Each Write catches argument, I/O and disposed-object exceptions, keeps the latest
 * message in ErrorMessage and clears Success. Success never returns to true, so one check after
 * all writing shows whether any write failed. Position and BaseStream expose the underlying stream
 * for tracking offsets. Disposing disposes the BinaryWriter, which by default also closes the
 * output stream.
 */
using System;
using System.IO;
using System.Text;

namespace GARRETRA.Pdf.Generator
{
    class PdfWriter : IDisposable

    {
        private readonly BinaryWriter writer;
        private bool disposedValue;
        private bool success = true;
        private string errorMessage = string.Empty;

        internal PdfWriter(Stream output, Encoding encoding)
        {
            // If the stream is not writable or is null, the writer stays null and Success is
            // false; the caller checks Success before writing.
            try
            {
                writer = new BinaryWriter(output, encoding);
            }
            catch (ArgumentException argumentException)
            {
                errorMessage = argumentException.Message;
                success = false;
            }
        }

        public bool Success
        {
            get
            {
                return success;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
        }


        /// <summary>
        /// Always encodes as UTF-8, whatever encoding the constructor received, and writes only the
        /// bytes with no length prefix. So "é" becomes two bytes, while ASCII text takes one byte
        /// per character.
        /// </summary>
        public void Write(string value)
        {
            try
            {
                writer.Write(Encoding.UTF8.GetBytes(value));
            }
            catch (ArgumentException argumentException)
            {
                errorMessage = argumentException.Message;
                success = false;
            }
            catch (IOException ioException)
            {
                errorMessage = ioException.Message;
                success = false;
            }
            catch (ObjectDisposedException objException)
            {
                errorMessage = objException.Message;
                success = false;
            }
        }

        /// <summary>
        /// Writes the array as is, with no length prefix. A null array throws
        /// ArgumentNullException, which is caught as an ArgumentException and recorded as a
        /// failure.
        /// </summary>
        public void Write(byte[] bytes)
        {
            try
            {
                writer.Write(bytes);
            }
            catch (ArgumentException argumentException)
            {
                errorMessage = argumentException.Message;
                success = false;
            }
            catch (IOException ioException)
            {
                errorMessage = ioException.Message;
                success = false;
            }
            catch (ObjectDisposedException objException)
            {
                errorMessage = objException.Message;
                success = false;
            }
        }

        public void Write(byte b)
        {
            try
            {
                writer.Write(b);
            }
            catch (ArgumentException argumentException)
            {
                errorMessage = argumentException.Message;
                success = false;
            }
            catch (IOException ioException)
            {
                errorMessage = ioException.Message;
                success = false;
            }
            catch (ObjectDisposedException objException)
            {
                errorMessage = objException.Message;
                success = false;
            }
        }

        /// <summary>
        /// Unlike Write(string), a char goes through the encoding given to the constructor.
        /// </summary>
        public void Write(char c)
        {
            try
            {
                writer.Write(c);
            }
            catch (ArgumentException argumentException)
            {
                errorMessage = argumentException.Message;
                success = false;
            }
            catch (IOException ioException)
            {
                errorMessage = ioException.Message;
                success = false;
            }
            catch (ObjectDisposedException objException)
            {
                errorMessage = objException.Message;
                success = false;
            }
        }

        /// <summary>
        /// Gives the same value as BaseStream.Position, which PdfObject.WriteBody reads to record
        /// object offsets.
        /// </summary>
        public long Position
        {
            get
            {
                return writer.BaseStream.Position;
            }
        }

        public Stream BaseStream
        {
            get
            {
                return writer.BaseStream;
            }
        }


        /// <summary>
        /// disposedValue makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    writer?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

    }
}
