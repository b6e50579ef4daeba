/*
 * Connects Android process and activity lifecycle events to the shared app singletons, and sets up
 * the dependency container once at process start. The class observes the whole process through
 * ProcessLifecycleOwner and forwards foreground and background changes to
 * RensanixSingletonAndroid. As activity lifecycle callbacks, it keeps CrossCurrentActivity
 * pointing at the activity that was most recently created or started.
 */
using System;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using RENSANIX.Core;
using MimeNia;
using Java.Interop;
using Jk;

namespace VelriDor
{
  [Application]
  public class MainApplication : Application, ILifecycleObserver, Application.IActivityLifecycleCallbacks
  {
    public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
      : base(handle, transer)
    {
    }

    /// <summary>
    /// ProcessLifecycleOwner sends ON_STOP only when the last visible activity of the process
    /// stops, so this marks the whole app as backgrounded, not a single screen. Export makes the
    /// method visible to Java so the annotation-based dispatch can find it.
    /// </summary>
    [Android.Arch.Lifecycle.Lifecycle.Event.OnStop]
    [Export]
    public void Stopped()
    {
      RensanixSingletonAndroid.Instance.AppEnteringBackground();
    }

    [Android.Arch.Lifecycle.Lifecycle.Event.OnStart]
    [Export]
    public void Started()
    {
      RensanixSingletonAndroid.Instance.AppEnteringForeground();
    }

    public override void OnCreate()
    {
      base.OnCreate();
      ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);
      RegisterActivityLifecycleCallbacks(this);

      var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

      // Application.OnCreate runs before any activity is created, so every screen can rely on the
      // container already holding these services and the personal folder path.
      IocContainer.Initialize(new JkHelpersAndroid(), new Geocoder_Android(), path, new AppBundleFileLoader(this), new ContactsService());
    }

    public override void OnTerminate()
    {
      base.OnTerminate();
      ProcessLifecycleOwner.Get().Lifecycle.RemoveObserver(this);
      UnregisterActivityLifecycleCallbacks(this);
    }

    public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
    {
      Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
    }

    public void OnActivityDestroyed(Activity activity)
    {
    }

    /// <summary>
    /// The current activity is also set on start, so returning to an earlier activity makes it
    /// current again.
    /// </summary>
    public void OnActivityStarted(Activity activity)
    {
      Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
    }

    public void OnActivityStopped(Activity activity)
    {
    }

    public void OnActivityPaused(Activity activity)
    {
    }

    public void OnActivityResumed(Activity activity)
    {
    }

    public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
    {
    }
  }
}
