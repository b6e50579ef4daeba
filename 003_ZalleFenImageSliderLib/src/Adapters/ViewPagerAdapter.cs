/*
 * Wraps a Java pager adapter so managed code can create it from a context, a list of slide models
 * and an integer radius, and call its count, view-matching and click-listener methods through JNI.
 * Each member finds its Java method through the shared _members table and packs its arguments into
 * stack-allocated JNI values. Each method that takes a managed wrapper holds it with GC.KeepAlive
 * until the call returns. The ItemClick event sits on top of SetItemClickListener. Adding a
 * handler creates or reuses one listener implementor held through a weak reference, and removing
 * the last handler sets the Java listener back to null.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using ZalleFen.ImageSliderLib.Interfaces;
using ZalleFen.ImageSliderLib.Models;
using Java.Interop;
using Java.Lang;

namespace ZalleFen.ImageSliderLib.Adapters
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zallefen.imageslider.adapters']/class[@name='ViewPagerAdapter']"
	[global::Android.Runtime.Register("com/zallefen/imageslider/adapters/ViewPagerAdapter", DoNotGenerateAcw=true)]
	public sealed class ViewPagerAdapter : global::Android.Support.V4.View.PagerAdapter
	{
		/// <summary>
		/// Per-class table of the Java type and its methods, looked up by signature string, so a
		/// signature that does not match the Java class is only caught when that call runs.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/zallefen/imageslider/adapters/ViewPagerAdapter", typeof (ViewPagerAdapter));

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
		/// The runtime compares the instance's actual type with ThresholdType and this class handle
		/// to choose between virtual and non-virtual Java dispatch.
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

		internal ViewPagerAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zallefen.imageslider.adapters']/class[@name='ViewPagerAdapter']/constructor[@name='ViewPagerAdapter' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;com.zallefen.imageslider.models.SlideModel&gt;'] and parameter[3][@type='int']]"
		[Register (".ctor", "(Landroid/content/Context;Ljava/util/List;I)V", "")]
		public unsafe ViewPagerAdapter (global::Android.Content.Context context, global::System.Collections.Generic.IList<global::ZalleFen.ImageSliderLib.Models.SlideModel> imageList, int radius) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means a Java object is bound to this peer, and creating
			// another here would leave two Java objects behind one wrapper.
			if (Handle != IntPtr.Zero)
				return;

			// Copies the managed list into a Java list as a local reference, which the finally
			// block deletes whether or not construction succeeds.
			IntPtr native_imageList = global::Android.Runtime.JavaList<global::ZalleFen.ImageSliderLib.Models.SlideModel>.ToLocalJniHandle (imageList);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_imageList);
				__args [2] = new JniArgumentValue (radius);
				// Allocates the Java object first and binds it to this peer, taking over the local
				// reference, before FinishCreateInstance runs the Java constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/util/List;I)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/util/List;I)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_imageList);
				// Keeps the wrappers reachable until here so their handles stay valid for the
				// whole JNI call.
				GC.KeepAlive (context);
				GC.KeepAlive (imageList);
			}
		}

		public override unsafe int Count {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.adapters']/class[@name='ViewPagerAdapter']/method[@name='getCount' and count(parameter)=0]"
			[Register ("getCount", "()I", "GetGetCountHandler")]
			get {
				const string __id = "getCount.()I";
				// Abstract dispatch, so the Java object's own getCount supplies the value.
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.adapters']/class[@name='ViewPagerAdapter']/method[@name='isViewFromObject' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='java.lang.Object']]"
		[Register ("isViewFromObject", "(Landroid/view/View;Ljava/lang/Object;)Z", "")]
		public override unsafe bool IsViewFromObject (global::Android.Views.View view, global::Java.Lang.Object obj)
		{
			const string __id = "isViewFromObject.(Landroid/view/View;Ljava/lang/Object;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
			__args [1] = new JniArgumentValue ((obj == null) ? IntPtr.Zero : ((global::Java.Lang.Object) obj).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			GC.KeepAlive (view);
			GC.KeepAlive (obj);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zallefen.imageslider.adapters']/class[@name='ViewPagerAdapter']/method[@name='setItemClickListener' and count(parameter)=1 and parameter[1][@type='com.zallefen.imageslider.interfaces.ItemClickListener']]"
		[Register ("setItemClickListener", "(Lcom/zallefen/imageslider/interfaces/ItemClickListener;)V", "")]
		public unsafe void SetItemClickListener (global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListener itemClickListener)
		{
			const string __id = "setItemClickListener.(Lcom/zallefen/imageslider/interfaces/ItemClickListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((itemClickListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) itemClickListener).Handle);
			// Non-virtual call: the Java implementation declared on this class runs directly.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			GC.KeepAlive (itemClickListener);
		}

		/// <summary>
		/// Holds the one implementor shared by all ItemClick handlers, weakly, so this field alone
		/// does not keep it alive.
		/// </summary>
		WeakReference weak_implementor_SetItemClickListener;

		public event EventHandler<global::ZalleFen.ImageSliderLib.Interfaces.ItemClickEventArgs> ItemClick {
			add {
				// Reuses the implementor if the weak reference still resolves, otherwise builds
				// one with the factory below and registers it through SetItemClickListener, then
				// adds the handler.
				global::Java.Interop.EventHelper.AddEventHandler<global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListener, global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerImplementor>(
						ref weak_implementor_SetItemClickListener,
						__CreateIItemClickListenerImplementor,
						SetItemClickListener,
						(__h) => __h.Handler += value);
			}
			remove {
				// Removes the handler, and once the implementor reports no handlers left, clears
				// the Java listener by passing null.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListener, global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerImplementor>(
						ref weak_implementor_SetItemClickListener,
						global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerImplementor.__IsEmpty,
						__v => SetItemClickListener (default(global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListener)),
						(__h) => __h.Handler -= value);
			}
		}

		/// <summary>
		/// Factory passed to AddEventHandler; the implementor receives a reference to this adapter.
		/// </summary>
		global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerImplementor __CreateIItemClickListenerImplementor ()
		{
			return new global::ZalleFen.ImageSliderLib.Interfaces.IItemClickListenerImplementor (this);
		}
	}
}
