namespace CALDATO.Xamarin.Common.iOS
{
  using System.Runtime.CompilerServices;
  using global::Xamarin.Forms;
  using global::Xamarin.Forms.Internals;
  using Renderers;
  using CALDATO.Xamarin.Common.Services;

  /// <summary>
  /// Startup entry point for this iOS library. Init must run before renderers or the file service
  /// are used.
  /// </summary>
  public class Platform
  {
    private static IFileService _fileService = null;

    /// <summary>
    /// Init the platform. Must be called on startup.
    /// </summary>
    /// <param name="app">An application object, not directly used but called to get the entry assembly.</param>
    public static void Init(object app)
    {
      // The renderer Init methods do no work. These calls only reference the renderer types from
      // startup code.
      ScannerRenderer.Init();
      HybridWebViewRenderer.Init();

      // The app object's assembly becomes the default for manifest resource lookups that pass no
      // assembly.
      _fileService = DependencyService.Get<IFileService>();
      _fileService.Initialize(app.GetType().Assembly);
    }

  }
}
