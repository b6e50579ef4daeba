// Part of the Android stand-in: the Java VM that JNI calls reach (stands in for the JVM/ART behind JNIEnv).
// A Java object is a plain C# object kept in a handle table; handles are numbers far above the ones
// Java.Lang.Object gives managed objects, and a handle not in the table is a managed object (a platform
// stand-in such as Context or Bitmap, or a listener implementor). A Java class "a/b/C$D" is the C# type
// a.b.C+D in the assembly of the binding that calls it (that assembly carries it, as a binding carries its
// jar); its members are found by name and parameter count. Java enums are C# enums (valueOf/values built in).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Android.Runtime;
using Java.Interop;

namespace Android.StandIn
{
    public static unsafe class Jvm
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static long next = 0x4A5600000000;
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        /// <summary>Java objects that have a managed wrapper (a binding peer), with the handle the wrapper holds.</summary>
        static readonly Dictionary<object, IntPtr> peers = new Dictionary<object, IntPtr>(new SameObject());
        /// <summary>JNI class name → managed binding type (registered by XAPeerMembers).</summary>
        static readonly Dictionary<string, Type> bindings = new Dictionary<string, Type>();
        /// <summary>Keeps a managed object Java returned alive until the caller has looked it up by handle (as a local reference would).</summary>
        [ThreadStatic] static object lastReturned;

        /// <summary>What Java code (or the device acting on a Java object) calls: the method "name.signature" on
        /// target. target may be a binding's managed wrapper (its Java object is called), a Java object, or a managed
        /// object Java holds (then its method registered with that name and signature runs, as through a callable wrapper).</summary>
        public static object Call(object target, string id, params object[] args)
        {
            if (target is Java.Lang.Object w && Known(w.Handle, out var java)) target = java;
            var (name, sig) = Split(id);
            var m = target is Java.Lang.Object
                ? target.GetType().GetInterfaces().SelectMany(i => i.GetMethods()).Concat(target.GetType().GetMethods())
                    .First(x => x.GetCustomAttribute<RegisterAttribute>() is { } r && r.Name == name && r.Signature == sig)
                : Method(target.GetType(), name, Params(sig).Count, BindingFlags.Instance);
            return Run(m, target, args);
        }

        internal static void Bind(string jniName, Type managed) { lock (bindings) bindings[jniName] = managed; }

        internal static Type FindClass(string jniName, Assembly carrier)
            => carrier.GetType(jniName.Replace('/', '.').Replace('$', '+'))
               ?? throw new InvalidOperationException("java class not found: " + jniName);

        internal static IntPtr NewPeerHandle() => (IntPtr)System.Threading.Interlocked.Increment(ref next);

        /// <summary>A new local reference to o.</summary>
        internal static IntPtr NewRef(object o)
        {
            if (o == null) return IntPtr.Zero;
            var h = NewPeerHandle();
            lock (objects) objects[h] = o;
            return h;
        }

        internal static object Deref(IntPtr h)
        {
            if (h == IntPtr.Zero) return null;
            return Known(h, out var o) ? o : Java.Lang.Object.GetObject<Java.Lang.Object>(h, JniHandleOwnership.DoNotTransfer);
        }

        /// <summary>Drops a local reference; a handle a managed wrapper holds stays.</summary>
        internal static void DeleteRef(IntPtr h)
        {
            lock (objects) if (objects.TryGetValue(h, out var o) && !(peers.TryGetValue(o, out var p) && p == h)) objects.Remove(h);
        }

        /// <summary>The handle for a value Java hands back. A Java object whose class has a binding gets one managed
        /// wrapper, made on first sight through the wrapper's (IntPtr, JniHandleOwnership) constructor.</summary>
        internal static IntPtr Return(object o)
        {
            if (o == null) return IntPtr.Zero;
            if (o is Java.Lang.Object managed) { lastReturned = managed; return managed.Handle; }
            IntPtr h;
            lock (objects) if (peers.TryGetValue(o, out h) && Java.Lang.Object.GetObject<Java.Lang.Object>(h, JniHandleOwnership.DoNotTransfer) != null) return h;
            Type binding;
            lock (bindings) bindings.TryGetValue(o.GetType().FullName.Replace('.', '/').Replace('+', '$'), out binding);
            if (binding == null) return NewRef(o);
            if (h == IntPtr.Zero) h = Allocate(o);
            Activator.CreateInstance(binding, All, null, new object[] { h, JniHandleOwnership.DoNotTransfer }, null);
            return h;
        }

        /// <summary>AllocObject: a Java object of that class whose constructor has not run yet.</summary>
        internal static IntPtr Allocate(Type javaClass) => Allocate(RuntimeHelpers.GetUninitializedObject(javaClass));

        static IntPtr Allocate(object o)
        {
            var h = NewRef(o);
            lock (objects) peers[o] = h;
            return h;
        }

        internal static void Construct(IntPtr self, string sig, JniArgumentValue* args)
        {
            var o = Deref(self);
            var p = Params(sig);
            Run(o.GetType().GetConstructors(All).First(c => c.GetParameters().Length == p.Count), o, Args(p, args));
        }

        internal static object Invoke(IntPtr self, string id, JniArgumentValue* args)
        {
            var o = Deref(self) ?? throw new NullReferenceException("JNI call on a null or unknown object: " + id);
            if (o is Java.Lang.Object) throw new InvalidOperationException($"{id} on a {o.GetType().Name} that has no Java object (Handle was set before its Java constructor ran)");
            var (name, sig) = Split(id);
            var p = Params(sig);
            return Run(Method(o.GetType(), name, p.Count, BindingFlags.Instance), o, Args(p, args));
        }

        internal static object InvokeStatic(Type cls, string id, JniArgumentValue* args)
        {
            var (name, sig) = Split(id);
            var p = Params(sig);
            var a = Args(p, args);
            if (cls.IsEnum && name == "values") return Enum.GetValues(cls);
            if (cls.IsEnum && name == "valueOf")
                return Enum.GetNames(cls).Contains((string)a[0]) ? Enum.Parse(cls, (string)a[0])
                    : throw new ArgumentException($"No enum constant {cls.Name}.{a[0]}");
            return Run(Method(cls, name, p.Count, BindingFlags.Static), null, a);
        }

        internal static object GetStatic(Type cls, string id)
            => (cls.GetField(Split(id).name, All) ?? throw new MissingFieldException(cls.FullName, id)).GetValue(null);

        static bool Known(IntPtr h, out object o) { lock (objects) return objects.TryGetValue(h, out o); }

        static (string name, string sig) Split(string id) { int dot = id.IndexOf('.'); return (id.Substring(0, dot), id.Substring(dot + 1)); }

        /// <summary>The kinds of a JNI signature's parameters: 'I', 'Z', 'J'…, or 'L' for any reference (objects, arrays).</summary>
        static List<char> Params(string sig)
        {
            var kinds = new List<char>();
            for (int i = 1; sig[i] != ')'; i++)
            {
                int start = i;
                while (sig[i] == '[') i++;
                if (sig[i] == 'L') i = sig.IndexOf(';', i);
                kinds.Add(i > start || sig[i] == ';' ? 'L' : sig[i]);
            }
            return kinds;
        }

        static object[] Args(List<char> kinds, JniArgumentValue* args)
            => kinds.Select((k, i) => k switch { 'I' => (object)args[i].i, 'Z' => args[i].i != 0, _ => Deref(args[i].l) }).ToArray();

        static MethodInfo Method(Type cls, string name, int count, BindingFlags kind)
            => cls.GetMethods(All & ~(BindingFlags.Instance | BindingFlags.Static) | kind).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count)
               ?? throw new MissingMethodException(cls.FullName, name);

        static object Run(MethodBase m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>Java identity: the same object, or the same enum constant.</summary>
        sealed class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b) || (a is Enum && a.Equals(b));
            public int GetHashCode(object o) => o is Enum ? o.GetHashCode() : RuntimeHelpers.GetHashCode(o);
        }
    }
}
