/*
 * Declares a file service and the Folder kinds it resolves to paths: resource paths and URLs,
 * manifest resource streams, copying a stream to a file in blocking and Task forms, a skip-backup
 * flag and debug listings of resources.
 */
namespace CALDATO.Xamarin.Common.Services
{
  using System.IO;
  using System.Reflection;
  using System.Threading.Tasks;

  public enum Folder { Document, Cache, Resource, FormsResource }

  public interface IFileService
  {
    void Initialize(Assembly assembly);
    string GetFolderPath(Folder folder);
    string GetResourceFilePath(string name, string extension);
    string GetResourceUrl(string name, string extension);
    Stream GetManifestResourceStream(Assembly assembly, string assemblyNamespace, string dotSeparatedFolderPath, string fileName);
    void CopyStreamToFile(Stream stream, string destFile);
    Task CopyStreamToFileAsync(Stream stream, string destFile);
    object SetSkipBackup(string filename, bool skipBackup);
    void DebugWriteAppResources();
    void DebugWriteResources(Assembly assembly);
  }
}
