/*
 * Starts the library's iOS part, stores a value under an access group through the storage service
 * that DependencyService finds and prints what it reads back, then renders an AlignableButton
 * aligned to Start and prints the native button's alignments.
 */
namespace Example
{
  using System;
  using System.Threading.Tasks;
  using CALDATO.Xamarin.Common.Services;
  using CALDATO.Xamarin.Common.Xamarin;
  using Xamarin.Forms;
  using Xamarin.Forms.Platform.iOS;

  // Plays the app's part: starts the library, uses a service and has a control drawn.
  public class App
  {
    public static async Task Main()
    {
      // Init must come first: the call loads the iOS assembly, and Get and CreateRenderer only see
      // registrations in assemblies that are already loaded.
      CALDATO.Xamarin.Common.iOS.Platform.Init(new App());

      var storage = DependencyService.Get<ISharedSecureStorageService>();
      await storage.SetAsync("group.example", "token", "secret");
      Console.WriteLine("stored token: " + await storage.GetAsync("group.example", "token"));

      var button = new AlignableButton { HorizontalContentAlignment = TextAlignment.Start };
      var native = ((ButtonRenderer)Platform.CreateRenderer(button)).Control;
      Console.WriteLine($"button content: {native.HorizontalAlignment}, title: {native.TitleLabel.TextAlignment}");
    }
  }
}
