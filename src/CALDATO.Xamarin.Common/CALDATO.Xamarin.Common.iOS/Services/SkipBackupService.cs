/*
 * Sets or clears a file's skip-backup attribute through NSFileManager and returns the call's
 * result as a plain object, in the same way as FileService.SetSkipBackup.
 */
[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.SkipBackupService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using Foundation;
  using CALDATO.Xamarin.Common.Services;

  public class SkipBackupService: ISkipBackupService
  {
    public object SetSkipBackup(string filename,bool skipBackup)
    {
      return NSFileManager.SetSkipBackupAttribute(filename, skipBackup);
    }
  }
}
