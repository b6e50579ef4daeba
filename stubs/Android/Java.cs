// Stand-in for Mono.Android's Java.Lang.Object / Java.Lang.Enum, Java.Interop.ExportAttribute and the
// Android.Runtime attributes and enums the app uses. No JVM: a "handle" is just a number.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public RegisterAttribute(string name, string signature, string connector) { Name = name; Signature = signature; Connector = connector; }
        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Lang
{
    /// <summary>Root of every Android type. Holds a fake handle and, for Tag values, a boxed int.</summary>
    public class Object : Android.Runtime.IJavaObject
    {
        static long nextHandle = 1;
        static readonly Dictionary<IntPtr, WeakReference<Object>> peers = new Dictionary<IntPtr, WeakReference<Object>>();
        internal int? intValue;

        // Objects made in C# get a number and are registered weakly (so they can still be collected), so the
        // binding plumbing can find them by handle.
        public Object() { SetHandle((IntPtr)System.Threading.Interlocked.Increment(ref nextHandle), Android.Runtime.JniHandleOwnership.DoNotTransfer); }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
            // A binding type (it has peer members) creates its Java object itself when its handle is empty.
            if (handle == IntPtr.Zero && JniPeerMembers == null) handle = (IntPtr)System.Threading.Interlocked.Increment(ref nextHandle);
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; private set; }
        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;
        protected virtual IntPtr ThresholdClass => IntPtr.Zero;
        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, Android.Runtime.JniHandleOwnership transfer)
        {
            Handle = value;
            if (value != IntPtr.Zero) lock (peers) peers[value] = new WeakReference<Object>(this);
        }

        public static T GetObject<T>(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) where T : class
        {
            lock (peers) return peers.TryGetValue(handle, out var w) && w.TryGetTarget(out var o) ? o as T : null;
        }

        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(int value) => new Object { intValue = value };
        public static explicit operator int(Object value) => value?.intValue ?? throw new InvalidCastException("not an int");

        public override string ToString() => intValue.HasValue ? intValue.Value.ToString() : base.ToString();
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Java.IO
{
    /// <summary>What Android throws when an asset or file is missing.</summary>
    public class FileNotFoundException : System.IO.IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
