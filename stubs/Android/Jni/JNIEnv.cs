// Stand-in for Mono.Android's Android.Runtime.JNIEnv and JavaList<T> and Java.Interop.EventHelper, as far as
// generated binding code calls them. The Java objects behind the handles live in Android.StandIn.Jvm (Jvm.cs).
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Runtime
{
    public static class JNIEnv
    {
        public static void DeleteLocalRef(IntPtr jobject) => Jvm.DeleteRef(jobject);

        /// <summary>A java.lang.String from a managed string (0 for null).</summary>
        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : Jvm.NewRef(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var s = (string)Jvm.Deref(value);
            if (transfer == JniHandleOwnership.TransferLocalRef) Jvm.DeleteRef(value);
            return s;
        }

        /// <summary>A managed array of element_type from a Java array; each element gets its managed peer.</summary>
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (Jvm.Deref(array_ptr) is not Array java) return null;
            var result = Array.CreateInstance(element_type, java.Length);
            for (int i = 0; i < java.Length; i++)
                result.SetValue(Java.Lang.Object.GetObject<Java.Lang.Object>(Jvm.Return(java.GetValue(i)), JniHandleOwnership.DoNotTransfer), i);
            if (transfer == JniHandleOwnership.TransferLocalRef) Jvm.DeleteRef(array_ptr);
            return result;
        }

        /// <summary>Creates the Java peer of a managed-only class (a Java callable wrapper such as an event
        /// implementor). There is no Java code for it: the managed object answers for itself, so it just gets a handle.</summary>
        public static IntPtr StartCreateInstance(string jniClassName, string signature) => Jvm.NewPeerHandle();

        public static void FinishCreateInstance(IntPtr instance, string signature) { }
    }

    /// <summary>java.util.ArrayList made from a managed list.</summary>
    public static class JavaList<T>
    {
        public static IntPtr ToLocalJniHandle(IList<T> items)
        {
            if (items == null) return IntPtr.Zero;
            var list = new List<object>();
            foreach (var item in items) list.Add(item is Java.Lang.Object o ? Jvm.Deref(o.Handle) : item);
            return Jvm.NewRef(list);
        }
    }
}

namespace Java.Interop
{
    /// <summary>Attaches C# event handlers to a Java listener through one implementor object per event source.</summary>
    public static class EventHelper
    {
        public static void AddEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor> creator,
            Action<TInterface> setListener, Action<TImplementor> add)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl)
            {
                impl = creator();
                implementor = new WeakReference(impl, true);
                setListener(impl);
            }
            add(impl);
        }

        public static void RemoveEventHandler<TInterface, TImplementor>(ref WeakReference implementor, Func<TImplementor, bool> empty,
            Action<TInterface> unsetListener, Action<TImplementor> remove)
            where TImplementor : Java.Lang.Object, TInterface
        {
            if (implementor?.Target is not TImplementor impl) return;
            remove(impl);
            if (!empty(impl)) return;
            unsetListener(impl);
            impl.Dispose();
            implementor = null;
        }
    }
}
