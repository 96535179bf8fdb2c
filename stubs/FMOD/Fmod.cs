// Stand-in for FMOD's low-level C# API (FMOD): result codes, 3D vectors and attributes, the string
// wrapper that native callbacks hand out, and the Debug struct. Written from the project's callers
// and FMOD's public documentation. Nothing is heard.
using System;
using System.Runtime.InteropServices;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
        ERR_EVENT_NOTFOUND,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }

    // FMOD's debug settings; only its name matters here (code importing both FMOD and UnityEngine
    // must say which Debug it means, as with the real library).
    public struct Debug
    {
    }

    // A UTF-8 string owned by native code; read it as a string while the pointer is alive.
    [StructLayout(LayoutKind.Sequential)]
    public struct StringWrapper
    {
        IntPtr m_NativeUtf8Ptr;

        public StringWrapper(IntPtr ptr) { m_NativeUtf8Ptr = ptr; }

        public static implicit operator string(StringWrapper s) =>
            s.m_NativeUtf8Ptr == IntPtr.Zero ? "" : Marshal.PtrToStringUTF8(s.m_NativeUtf8Ptr);

        public override string ToString() => this;
    }
}
