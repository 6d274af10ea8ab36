[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.FileService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using System;
  using System.IO;
  using System.Reflection;
  using Foundation;
  using CALDATO.Xamarin.Common.Services;

  public class FileService : IFileService
  {
    private Assembly _entryAssembly = null;

    public void Initialize(Assembly assembly)
    {
      // Only the first non-null assembly is kept; later calls with another assembly are ignored.
      if (_entryAssembly == null)
        _entryAssembly = assembly;
    }
    public string GetFolderPath(Folder folder)
    {
      switch (folder)
      {
        case Folder.Document:
          return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        case Folder.Cache:
          // Documents/../tmp, the tmp folder that sits beside Documents in the app sandbox.
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "tmp"); // cache/tmp

        case Folder.Resource:
          return NSBundle.MainBundle.BundlePath;
        case Folder.FormsResource:
          return NSBundle.MainBundle.ResourcePath; // what formsApp uses.

        default:
          // A folder with no mapping throws instead of returning a path.
          throw new NotImplementedException("No implementation exists for Folder." + folder.ToString());
      }
    }

    public string GetResourceFilePath(string name, string extension)
    {
      return NSBundle.MainBundle.PathForResource(name, extension);
    }

    public string GetResourceUrl(string name, string extension)
    {
      return "file://" + GetResourceFilePath(name, extension);
    }

    public Stream GetManifestResourceStream(Assembly assembly, string assemblyNamespace, string dotSeparatedFolderPath, string fileName)
    {
      // Builds the dotted manifest name, e.g. namespace App, folder Assets.Images and file
      // logo.png give App.Assets.Images.logo.png; an empty folder path drops the middle part.
      var resourceName = string.IsNullOrEmpty(dotSeparatedFolderPath) ? $"{assemblyNamespace}.{fileName}" : $"{assemblyNamespace}.{dotSeparatedFolderPath}.{fileName}";
      return (assembly ?? _entryAssembly).GetManifestResourceStream(resourceName);
    }

    public void CopyStreamToFile(Stream stream, string destFile)
    {
      // Both the source stream and the new file are disposed when copying ends, so callers must
      // not reuse the stream; File.Create overwrites any existing file.
      using (stream)
      using (var newphys = File.Create(destFile))
        stream.CopyTo(newphys);
    }

    public async System.Threading.Tasks.Task CopyStreamToFileAsync(Stream stream, string destFile)
    {
      using (stream)
      using (var newphys = File.Create(destFile))
        await stream.CopyToAsync(newphys);
    }

    public object SetSkipBackup(string filename, bool skipBackup)
    {
      return NSFileManager.SetSkipBackupAttribute(filename, skipBackup);
    }

    public void DebugWriteAppResources()
    {
      if (_entryAssembly != null)
        DebugWriteResources(_entryAssembly);
    }

    public void DebugWriteResources(Assembly assembly)
    {
      Console.WriteLine("resource assembly: " + assembly.FullName);
      foreach (var resource in assembly.GetManifestResourceNames())
      {
        Console.WriteLine("found resource: " + resource);
      }
    }
  }
}
