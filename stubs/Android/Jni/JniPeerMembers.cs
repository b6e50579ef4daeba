// Stand-in for the Java.Interop binding plumbing of Mono.Android that generated binding code calls:
// JniPeerMembers (+ its InstanceMethods, StaticFields, StaticMethods), JniType, JniObjectReference,
// JniArgumentValue, and Android.Runtime.XAPeerMembers. Members are addressed as the bindings do, by
// "name.signature" (e.g. "getCount.()I"); Android.StandIn.Jvm (Jvm.cs) finds and runs the Java member.
using System;
using System.Runtime.InteropServices;
using Android.Runtime;
using Android.StandIn;

namespace Java.Interop
{
    /// <summary>A JNI reference: the handle of a Java object in the Jvm's table (0 for null).</summary>
    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    /// <summary>One jvalue of a JNI call; the bindings stackalloc arrays of these.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal IntPtr l;
        public JniArgumentValue(int value) { this = default; i = value; }
        public JniArgumentValue(IntPtr value) { this = default; l = value; }
    }

    /// <summary>A Java class; PeerReference is the handle of the class object.</summary>
    public sealed class JniType
    {
        internal JniType(Type javaClass) { JavaClass = javaClass; PeerReference = new JniObjectReference(Jvm.NewRef(javaClass)); }
        internal Type JavaClass { get; }
        public JniObjectReference PeerReference { get; }
    }

    /// <summary>The members of one Java class, as seen by the managed binding type that wraps it.</summary>
    public class JniPeerMembers
    {
        readonly string jniPeerTypeName;
        JniType type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            this.jniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            Jvm.Bind(jniPeerTypeName, managedPeerType);
            InstanceMethods = new JniInstanceMethods(this);
            StaticFields = new JniStaticFields(this);
            StaticMethods = new JniStaticMethods(this);
        }

        /// <summary>The Java class, looked up on first use (as FindClass would).</summary>
        public JniType JniPeerType => type ??= new JniType(Jvm.FindClass(jniPeerTypeName, ManagedPeerType.Assembly));
        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticFields StaticFields { get; }
        public JniStaticMethods StaticMethods { get; }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;
            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            /// <summary>Allocates the Java object without running a constructor (AllocObject).</summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
                => new JniObjectReference(Jvm.Allocate(members.JniPeerType.JavaClass));

            /// <summary>Runs the Java constructor with that signature on the object allocated above.</summary>
            public void FinishCreateInstance(string constructorSignature, IJavaObject self, JniArgumentValue* parameters)
                => Jvm.Construct(self.Handle, constructorSignature, parameters);

            public int InvokeAbstractInt32Method(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
                => (int)Jvm.Invoke(self.Handle, encodedMember, parameters);

            public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
                => (bool)Jvm.Invoke(self.Handle, encodedMember, parameters);

            public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
                => new JniObjectReference(Jvm.Return(Jvm.Invoke(self.Handle, encodedMember, parameters)));

            public void InvokeAbstractVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
                => Jvm.Invoke(self.Handle, encodedMember, parameters);

            public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaObject self, JniArgumentValue* parameters)
                => Jvm.Invoke(self.Handle, encodedMember, parameters);
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;
            internal JniStaticFields(JniPeerMembers members) { this.members = members; }

            /// <summary>Reads a static field named "NAME.Ltype;" (e.g. an enum constant).</summary>
            public JniObjectReference GetObjectValue(string encodedMember)
                => new JniObjectReference(Jvm.Return(Jvm.GetStatic(members.JniPeerType.JavaClass, encodedMember)));
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;
            internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

            public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
                => new JniObjectReference(Jvm.Return(Jvm.InvokeStatic(members.JniPeerType.JavaClass, encodedMember, parameters)));
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Xamarin.Android's JniPeerMembers, as generated bindings create it.</summary>
    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }
}
