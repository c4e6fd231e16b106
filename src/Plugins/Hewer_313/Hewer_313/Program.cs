/*
 * Bridges standard input and output to a native command library, choosing the 32-bit or 64-bit DLL
 * by the process's pointer size. Main opens the library once, forwards each input line to it in
 * lowercase, and prints any non-empty reply. It stops on an "end" line or at end of input, then
 * closes the library.
 */
using System;
using System.Runtime.InteropServices;

namespace Hewer
{
    class Program    {


        [DllImport("hewer2014_x86.dll", EntryPoint = "open", CallingConvention = CallingConvention.Cdecl)]
        public static extern void open32();

        [DllImport("hewer2014_x86.dll", EntryPoint = "close", CallingConvention = CallingConvention.Cdecl)]
        public static extern void close32();

        [DllImport("hewer2014_x86.dll", EntryPoint = "command", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr command32([MarshalAs(UnmanagedType.LPStr)]string command);

        [DllImport("hewer2014_x64.dll", EntryPoint = "open", CallingConvention = CallingConvention.Cdecl)]
        public static extern void open64();

        [DllImport("hewer2014_x64.dll", EntryPoint = "close", CallingConvention = CallingConvention.Cdecl)]
        public static extern void close64();

        [DllImport("hewer2014_x64.dll", EntryPoint = "command", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr command64([MarshalAs(UnmanagedType.LPStr)]string command);




        private const string nameDLLx86 = "hewer2014_x86.dll";
        private const string nameDLLx64 = "hewer2014_x64.dll";

        private static bool Is64()
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so the loaded DLL must
            // match the process bitness.
            return IntPtr.Size == 8;
        }

        private static void open()
        {
            if (Is64())
            {
                open64();
            }
            else
            {
                open32();
            }
        }

        private static void close()
        {
            if (Is64())
            {
                close64();
            }
            else
            {
                close32();
            }
        }
        
        private static string command(String lineIn)
        {
            lineIn = lineIn.ToLower();

            IntPtr reply;
            if (Is64())
            {
                reply = command64(lineIn);
            }
            else
            {
                reply = command32(lineIn);
            }

            // The reply pointer is read as an ANSI C string, and a zero pointer yields null, which
            // Main treats as no output.
            return Marshal.PtrToStringAnsi(reply);
        }


        static void Main(string[] args)
        {
            String line = null;
            String line_out = null;
            
            try
            {
                // DllImport loads the DLL on first call, so a missing file shows up here as
                // DllNotFoundException.
                open();
            }
            catch (DllNotFoundException)
            {
                Console.WriteLine(String.Format("ERROR file {0} not found.", Is64() ? nameDLLx64 : nameDLLx86));
                Environment.ExitCode = 1;
                return;
            }

            // ReadLine returns null at end of input, which ends the loop but still reaches close.
            while ((line = Console.ReadLine()) != null)
            {
                line_out = command(line);

                if (!string.IsNullOrEmpty(line_out))
                {
                    Console.WriteLine(line_out);
                    // Flushing lets a process reading through a pipe see each reply at once
                    // instead of after buffering.
                    Console.Out.Flush();   // Analog: fflush(stdout);
                }

                // The "end" line has already been sent to the native library before the loop
                // breaks, in any letter case.
                if (line.ToLower() == "end")
                {
                    break;
                }
            }

            close();
        }
    }

    
}
