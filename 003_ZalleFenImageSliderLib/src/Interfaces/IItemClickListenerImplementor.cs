/*
 * Bridges the Java ItemClickListener interface to a .NET event. Java calls OnItemSelected on this
 * registered Java object, which raises Handler with the stored sender and the position wrapped in
 * ItemClickEventArgs.
 */
using System;
using Android.Runtime;

namespace ZalleFen.ImageSliderLib.Interfaces
{
	// event args for com.zallefen.imageslider.interfaces.ItemClickListener.onItemSelected
	public partial class ItemClickEventArgs : global::System.EventArgs {

		public ItemClickEventArgs (int position)
		{
			this.position = position;
		}

		int position;
		public int Position {
			get { return position; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/zallefen/imageslider/interfaces/ItemClickListenerImplementor")]
	internal sealed partial class IItemClickListenerImplementor : global::Java.Lang.Object, IItemClickListener {

		object sender;

		public IItemClickListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/zallefen/imageslider/interfaces/ItemClickListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

#pragma warning disable 0649
		/// <summary>
		/// Stays null until a handler is added; __IsEmpty reports when no handler is left.
		/// </summary>
		public EventHandler<ItemClickEventArgs> Handler;
#pragma warning restore 0649

		public void OnItemSelected (int position)
		{
			// Copied to a local first, so a handler removed between the null check and the call
			// cannot cause a call through null.
			var __h = Handler;
			if (__h != null)
				__h (sender, new ItemClickEventArgs (position));
		}

		internal static bool __IsEmpty (IItemClickListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
