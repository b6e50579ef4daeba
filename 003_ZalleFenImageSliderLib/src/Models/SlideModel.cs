/*
 * Binds the Java class SlideModel, which holds an image URL and a title, to .NET. The public
 * constructor creates the Java object through its two-string constructor. The two properties call
 * the Java getters through JNI and turn the returned Java strings into .NET strings. The internal
 * constructor only wraps an existing Java reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace ZalleFen.ImageSliderLib.Models
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zallefen.imageslider.models']/class[@name='SlideModel']"
	[global::Android.Runtime.Register ("com/zallefen/imageslider/models/SlideModel", DoNotGenerateAcw=true)]
	public sealed class SlideModel : global::Java.Lang.Object
	{
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallefen/imageslider/models/SlideModel", typeof (SlideModel));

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
		/// Used when an existing Java SlideModel reaches .NET; it wraps the reference with the
		/// ownership given by transfer and runs no Java constructor.
		/// </summary>
		internal SlideModel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zallefen.imageslider.models']/class[@name='SlideModel']/constructor[@name='SlideModel' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe SlideModel (string imageUrl, string title) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the base constructor already left a Java object attached, the Java constructor is
			// not run again and both arguments are ignored.
			if (Handle != IntPtr.Zero)
				return;

			// Each .NET string becomes a JNI local reference to a Java string; the finally block
			// deletes both, whether creation succeeds or throws.
			IntPtr native_imageUrl = global::Android.Runtime.JNIEnv.NewString (imageUrl);
			IntPtr native_title = global::Android.Runtime.JNIEnv.NewString (title);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_imageUrl);
				__args [1] = new JniArgumentValue (native_title);
				// StartCreateInstance allocates the Java object for this GetType(), SetHandle
				// takes over its local reference, and FinishCreateInstance then runs the matching
				// constructor with the same two arguments.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/lang/String;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_imageUrl);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_title);
			}
		}

		public unsafe string ImageUrl {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.models']/class[@name='SlideModel']/method[@name='getImageUrl' and count(parameter)=0]"
			[Register ("getImageUrl", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getImageUrl.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef lets GetString release the local reference returned by the call
				// once the text has been copied.
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string Title {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.models']/class[@name='SlideModel']/method[@name='getTitle' and count(parameter)=0]"
			[Register ("getTitle", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getTitle.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
