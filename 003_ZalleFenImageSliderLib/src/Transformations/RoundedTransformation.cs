/*
 * Wraps a Java bitmap transformation so it can be passed where Picasso expects an ITransformation.
 * Transform sends a Bitmap to the Java transform method and wraps the one returned, and Key
 * returns the Java key string through InvokeKey. An instance is created from an integer radius and
 * margin, optionally with a CornerType. CornerType mirrors a Java enum: each static property reads
 * one Java static field, ValueOf looks a constant up by its Java name, and Values returns them
 * all. WhenMappings only wraps a nested Java class handle, and each type resolves JNI signatures
 * through its own static _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace ZalleFen.ImageSliderLib.Transformations
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']"
	[global::Android.Runtime.Register ("com/zallefen/imageslider/transformation/RoundedTransformation", DoNotGenerateAcw=true)]
	public sealed class RoundedTransformation : global::Java.Lang.Object, global::Square.PicassoLib.ITransformation
	{
		// Metadata.xml XPath class reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']"
		[global::Android.Runtime.Register ("com/zallefen/imageslider/transformation/RoundedTransformation$CornerType", DoNotGenerateAcw=true)]
		public sealed class CornerType : global::Java.Lang.Enum {

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='ALL']"
			[Register ("ALL")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType All {
				// Reads the Java static field on every access, by its name and type descriptor
				// joined with a dot, and wraps the returned local reference in a CornerType that
				// takes that reference over.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("ALL.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='BOTTOM']"
			[Register ("BOTTOM")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType Bottom {
				// Returns the Java BOTTOM constant; both the field name and the descriptor in the
				// lookup key must match the Java class exactly.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("BOTTOM.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='BOTTOM_LEFT']"
			[Register ("BOTTOM_LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType BottomLeft {
				// Returns BOTTOM_LEFT; ValueOf takes this Java spelling, so ValueOf("BOTTOM_LEFT")
				// works where "BottomLeft" would not.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("BOTTOM_LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='BOTTOM_RIGHT']"
			[Register ("BOTTOM_RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType BottomRight {
				// Returns BOTTOM_RIGHT through the same static-field read as the other constants.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("BOTTOM_RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='DIAGONAL_FROM_TOP_LEFT']"
			[Register ("DIAGONAL_FROM_TOP_LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType DiagonalFromTopLeft {
				// Returns DIAGONAL_FROM_TOP_LEFT, again read from Java each time the property is
				// used.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("DIAGONAL_FROM_TOP_LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='DIAGONAL_FROM_TOP_RIGHT']"
			[Register ("DIAGONAL_FROM_TOP_RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType DiagonalFromTopRight {
				// Returns DIAGONAL_FROM_TOP_RIGHT; each read repeats the JNI field lookup, so a
				// caller that needs it often can keep it in a local.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("DIAGONAL_FROM_TOP_RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='LEFT']"
			[Register ("LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType Left {
				// Returns the Java LEFT constant.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='OTHER_BOTTOM_LEFT']"
			[Register ("OTHER_BOTTOM_LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType OtherBottomLeft {
				// Returns OTHER_BOTTOM_LEFT, a constant distinct from BOTTOM_LEFT on the Java
				// side.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("OTHER_BOTTOM_LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='OTHER_BOTTOM_RIGHT']"
			[Register ("OTHER_BOTTOM_RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType OtherBottomRight {
				// Returns OTHER_BOTTOM_RIGHT, distinct from BOTTOM_RIGHT.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("OTHER_BOTTOM_RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='OTHER_TOP_LEFT']"
			[Register ("OTHER_TOP_LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType OtherTopLeft {
				// Returns OTHER_TOP_LEFT, distinct from TOP_LEFT.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("OTHER_TOP_LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='OTHER_TOP_RIGHT']"
			[Register ("OTHER_TOP_RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType OtherTopRight {
				// Returns OTHER_TOP_RIGHT, distinct from TOP_RIGHT.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("OTHER_TOP_RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='RIGHT']"
			[Register ("RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType Right {
				// Returns the Java RIGHT constant.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='TOP']"
			[Register ("TOP")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType Top {
				// Returns the Java TOP constant.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("TOP.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='TOP_LEFT']"
			[Register ("TOP_LEFT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType TopLeft {
				// Returns TOP_LEFT; ValueOf("TOP_LEFT") yields the same Java constant.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("TOP_LEFT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath field reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/field[@name='TOP_RIGHT']"
			[Register ("TOP_RIGHT")]
			public static global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType TopRight {
				// Returns TOP_RIGHT, the last of the constants listed here.
				get {
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (_members.StaticFields.GetObjectValue ("TOP_RIGHT.Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;").Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Resolves members against the nested Java class, whose JNI name separates it from
			/// RoundedTransformation with $; the outer class keeps its own table.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallefen/imageslider/transformation/RoundedTransformation$CornerType", typeof (CornerType));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}

			/// <summary>
			/// The runtime compares the actual type against ThresholdType and this handle to choose
			/// virtual or non-virtual dispatch.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// The managed type registered for this Java class, used in that comparison.
			/// </summary>
			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}

			/// <summary>
			/// Wraps an existing Java constant; managed code gets constants through the static
			/// properties, ValueOf or Values, since this constructor is internal.
			/// </summary>
			internal CornerType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;", "")]
			public static unsafe global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType ValueOf (string name)
			{
				// Turns the name into a Java string local reference, which the finally block
				// deletes after valueOf returns or throws.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					// Java enum valueOf matches the exact constant name: "TOP_LEFT" gives the same
					// constant as TopLeft, while "TopLeft" or "top_left" matches nothing and Java
					// throws IllegalArgumentException.
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;", __args);
					// Takes over the returned local reference and wraps it as a CornerType.
					return global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation.CornerType']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;", "")]
			public static unsafe global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType[] Values ()
			{
				// Calls the static Java values() and converts the Java array into a managed
				// CornerType[] in Java declaration order, which need not match the alphabetical
				// order of the properties above.
				return (global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType[]) global::Android.Runtime.JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType));
			}

		}

		/// <summary>
		/// Wraps a nested Java class that exposes no methods or fields here; managed code can hold
		/// an instance but not call into it.
		/// </summary>
		[global::Android.Runtime.Register ("com/zallefen/imageslider/transformation/RoundedTransformation$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {
			/// <summary>
			/// Own member table for the nested WhenMappings class, keyed by its $-separated JNI
			/// name.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallefen/imageslider/transformation/RoundedTransformation$WhenMappings", typeof (WhenMappings));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get {
					return _members;
				}
			}

			protected override IntPtr ThresholdClass {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected override global::System.Type ThresholdType {
				get {
					return _members.ManagedPeerType;
				}
			}

			/// <summary>
			/// Only way to get an instance: wrapping a Java reference handed over from elsewhere.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}
		/// <summary>
		/// Member table for RoundedTransformation itself, used by both constructors, InvokeKey and
		/// Transform.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallefen/imageslider/transformation/RoundedTransformation", typeof (RoundedTransformation));

		// Metadata.xml XPath property reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/property[@name='key' and @type='java.lang.String' and count(getter/parameter)=0 and count(setter/parameter) = 0]"
		public string Key {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/method[@name='key' and count(parameter)=0]"
			[Register ("key", "()Ljava/lang/String;", "")]
			get { return InvokeKey (); }
		}

		/// <summary>
		/// Handle of the Java class, the same value ThresholdClass returns.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		/// <summary>
		/// Lets the runtime choose virtual or non-virtual dispatch by comparing the actual type
		/// with ThresholdType.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps an existing Java object, such as one returned from a JNI call, without running a
		/// Java constructor.
		/// </summary>
		internal RoundedTransformation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/constructor[@name='RoundedTransformation' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register (".ctor", "(II)V", "")]
		public unsafe RoundedTransformation (int radius, int margin) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already bound means a Java object exists for this peer, so none is created
			// here.
			if (Handle != IntPtr.Zero)
				return;

			// Radius and margin go to Java as plain ints in this order, with no range check on the
			// managed side, so any limits belong to the Java constructor.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (radius);
			__args [1] = new JniArgumentValue (margin);
			// Allocates the Java object, binds it to this peer by taking over the local reference,
			// and only then runs the Java constructor in FinishCreateInstance.
			var __r = _members.InstanceMethods.StartCreateInstance ("(II)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(II)V", this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/constructor[@name='RoundedTransformation' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='com.zallefen.imageslider.transformation.RoundedTransformation.CornerType']]"
		[Register (".ctor", "(IILcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;)V", "")]
		public unsafe RoundedTransformation (int radius, int margin, global::ZalleFen.ImageSliderLib.Transformations.RoundedTransformation.CornerType cornerType) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Same creation sequence as the two-argument constructor, with the corner type as a
			// third, object-typed argument.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (radius);
			__args [1] = new JniArgumentValue (margin);
			// A null cornerType is sent as a Java null reference, not replaced with a default
			// here.
			__args [2] = new JniArgumentValue ((cornerType == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cornerType).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(IILcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(IILcom/zallefen/imageslider/transformation/RoundedTransformation$CornerType;)V", this, __args);
			// Keeps the CornerType wrapper alive until the Java constructor is done with its
			// handle.
			GC.KeepAlive (cornerType);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/method[@name='key' and count(parameter)=0]"
		[Register ("key", "()Ljava/lang/String;", "")]
		public unsafe string InvokeKey ()
		{
			// Backs the Key property; Picasso tells transformed results apart in its cache by this
			// key, so instances that transform differently need different keys.
			const string __id = "key.()Ljava/lang/String;";

			// Abstract dispatch, so the Java class's own key implementation produces the string.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Copies the Java string into a managed string and releases the local reference.
			return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.transformation']/class[@name='RoundedTransformation']/method[@name='transform' and count(parameter)=1 and parameter[1][@type='android.graphics.Bitmap']]"
		[Register ("transform", "(Landroid/graphics/Bitmap;)Landroid/graphics/Bitmap;", "")]
		public unsafe global::Android.Graphics.Bitmap Transform (global::Android.Graphics.Bitmap source)
		{
			const string __id = "transform.(Landroid/graphics/Bitmap;)Landroid/graphics/Bitmap;";

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null source is passed as a Java null reference; how that is handled is up to the
			// Java transform.
			__args [0] = new JniArgumentValue ((source == null) ? IntPtr.Zero : ((global::Java.Lang.Object) source).Handle);
			// Runs the Java transform on the source bitmap's handle through virtual dispatch.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// Wraps the returned Bitmap, taking over its local reference.
			var __rsval = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps the source wrapper reachable until after the Java call, so its handle stays
			// valid while Java reads the bitmap.
			GC.KeepAlive (source);
			return __rsval;
		}

	}
}
