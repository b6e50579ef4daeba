/*
 * Wraps a Java object that implements ItemClickListener, so .NET code can call it through the
 * interface. OnItemSelected puts the position into a one-element JNI argument array and invokes
 * the Java method by its name and signature. In the other direction, GetOnItemSelected_IHandler
 * supplies the native callback n_OnItemSelected_I. That callback looks up the managed peer for the
 * Java this and passes the position on to its OnItemSelected.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace ZalleFen.ImageSliderLib.Interfaces
{
	[global::Android.Runtime.Register ("com/zallefen/imageslider/interfaces/ItemClickListener", DoNotGenerateAcw=true)]
	internal partial class IItemClickListenerInvoker : global::Java.Lang.Object, IItemClickListener
	{
		static readonly JniPeerMembers _members_com_zallefen_imageslider_interfaces_ItemClickListener = new XAPeerMembers ("com/zallefen/imageslider/interfaces/ItemClickListener", typeof (IItemClickListenerInvoker));

		static IntPtr java_class_ref {
			get { return _members_com_zallefen_imageslider_interfaces_ItemClickListener.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members_com_zallefen_imageslider_interfaces_ItemClickListener; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members_com_zallefen_imageslider_interfaces_ItemClickListener.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static IItemClickListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IItemClickListener> (handle, transfer);
		}

		public IItemClickListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
			class_ref = java_class_ref;
		}

		static Delegate cb_onItemSelected_I;
		static Delegate GetOnItemSelected_IHandler ()
		{
			// The delegate is created on the first request and kept in the static field, so later
			// lookups reuse the same one.
			if (cb_onItemSelected_I == null)
				cb_onItemSelected_I = new Action<IntPtr, IntPtr, int> (n_OnItemSelected_I);
			return cb_onItemSelected_I;
		}

		static void n_OnItemSelected_I (IntPtr jnienv, IntPtr native__this, int position)
		{
			var __this = global::Java.Lang.Object.GetObject<global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListener> (native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnItemSelected (position);
		}

		public unsafe void OnItemSelected (int position)
		{
			// The id joins the Java method name with its JNI signature: one int argument (I) and a
			// void result (V).
			const string __id = "onItemSelected.(I)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (position);
			_members_com_zallefen_imageslider_interfaces_ItemClickListener.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

	}
}
