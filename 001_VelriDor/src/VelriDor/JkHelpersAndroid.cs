using Android.App;
using MimeNia;

namespace VelriDor
{
  /// <summary>
  /// Version name and version code of the installed app, as the package manager reports them from
  /// the manifest.
  /// </summary>
  public class JkHelpersAndroid : IJkHelpers
  {
    public string VersionNumber => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;

    public string BuildNumber => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionCode.ToString();
  }
}
