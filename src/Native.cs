/*
 * Declares the cdecl entry points into the native rtk library that the managed code calls. Sixteen
 * command functions share one shape: an ANSI string array, its length, and a pointer-sized handle
 * passed by reference so the native side can read it and replace it. getvt returns a handle that
 * is carried through the command calls and never dereferenced here. cmd_shut and rcv_main take no
 * handle at all.
 */
using System;
using System.Runtime.InteropServices;

namespace libRTK
{

    /// <summary>
    /// Each signature must match the native prototype exactly. A wrong parameter order or type is
    /// not checked at compile or load time, and it misreads the arguments when the call runs.
    /// </summary>
    static class Native
    {
        /// <summary>
        /// Each cmd_ call passes an argument array plus its count; SizeParamIndex = 1 points at
        /// narg, which must equal args.Length or the native side reads past the marshalled
        /// strings.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_start(
         [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
                    string[] args,
         int narg,
         ref IntPtr vt);

        /// <summary>
        /// Same layout as cmd_start. Because vt is passed by ref, any handle the native side writes
        /// back replaces the caller's copy, so the next command must pass that updated value.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_stop(
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
            string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_restart(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_solution(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_status(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        /// <summary>
        /// LPStr marshalling copies each managed string into a null-terminated ANSI buffer that
        /// lives only for the duration of the call, so the native side cannot keep those pointers
        /// afterwards.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_satellite(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_observ(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_navidata(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_stream(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_error(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        /// <summary>
        /// A null element in args is passed as a null pointer rather than an empty string.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_option(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_set(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_load(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_save(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_log(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_help(
             [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)]
             string[] args,
            int narg,
            ref IntPtr vt);

        /// <summary>
        /// Takes neither arguments nor a handle, so it can only act on state that the native
        /// library holds itself.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void cmd_shut();

        /// <summary>
        /// Here the count comes first, so SizeParamIndex is 0 rather than 1. argc must equal
        /// args.Length, or the native side reads past the marshalled array. The int result is
        /// handed back to the caller unchanged.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int rcv_main(int argc,
         [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)]
                    string[] args);

        /// <summary>
        /// The returned pointer is opaque to managed code. It is neither freed nor read here, only
        /// passed back into the cmd_ functions through their ref parameter.
        /// </summary>
        [DllImport("rtk", CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr getvt();
    }
}
