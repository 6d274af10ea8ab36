/*
 * Sets a file's skip-backup flag; the tests get null on success or an error object.
 */
namespace CALDATO.Xamarin.Common.Services
{
  public interface ISkipBackupService
  {
    object SetSkipBackup(string filename, bool skipBackup);
  }
}
