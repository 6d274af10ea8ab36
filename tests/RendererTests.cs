/*
 * Checks the iOS renderers by building each Forms view through FormsPlatform.CreateRenderer and
 * reading the native control it gets back, or the renderer itself. The camera's input is a picture
 * file named in the CAMERA_IMAGE environment variable, which PointTheCameraAt writes before a test
 * scans. That variable is shared by the whole process, so the tests depend on the assembly-wide
 * setting in ServiceTests that runs them one at a time. Each test awaits with a fixed timeout, so
 * a scan that never ends fails the test instead of hanging it.
 */
namespace Tests
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Threading.Tasks;
  using CALDATO.Xamarin.Common.Helpers;
  using CALDATO.Xamarin.Common.iOS;
  using CALDATO.Xamarin.Common.iOS.Renderers;
  using CALDATO.Xamarin.Common.Services;
  using CALDATO.Xamarin.Common.Xamarin;
  using Foundation;
  using SkiaSharp;
  using UIKit;
  using WebKit;
  using Xamarin.Forms;
  using Xunit;
  using ZXing;
  using ZXing.Common;
  using FormsPlatform = Xamarin.Forms.Platform.iOS.Platform;

  // The renderers, and the QR scanning service that shares the scanner view's camera.
  public class RendererTests
  {
    /// <summary>
    /// WaitAsync throws TimeoutException after these 10 seconds, which fails the test.
    /// </summary>
    private static readonly TimeSpan _timeout = TimeSpan.FromSeconds(10);

    /// <summary>
    /// xUnit makes a new instance for each test, so Init runs again before every test with that
    /// instance. ServiceTests shows that the file service then reads resources from this test
    /// assembly.
    /// </summary>
    public RendererTests()
    {
      Platform.Init(this);
    }

    // What the stand-in camera sees: a QR code of the text, or a black picture for null.
    private static void PointTheCameraAt(string text)
    {
      // Both arrays hold 4 bytes for each of the 300x300 pixels, so 360000 bytes, as Bgra8888
      // reads them. The zero-filled array for null has nothing a QR reader can find.
      var pixels = text == null ? new byte[300 * 300 * 4]
        : new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 300, Height = 300 } }.Write(text).Pixels;
      // Each call writes a new temp file; the files are not removed afterwards.
      var path = Path.GetTempFileName();
      using (var image = SKImage.FromPixelCopy(new SKImageInfo(300, 300, SKColorType.Bgra8888), pixels))
        File.WriteAllBytes(path, image.Encode().ToArray());
      // The next scan reads whichever picture was set last, so this must come before the scan
      // starts.
      Environment.SetEnvironmentVariable("CAMERA_IMAGE", path);
    }

    [Fact]
    public async Task QrScanReturnsTheCodesTextAndCancelEndsAScanWithNull()
    {
      var scanner = DependencyService.Get<IQrMobileScanningService>();
      PointTheCameraAt("CALDATO");
      // Scanning the first picture must give back exactly the encoded text.
      Assert.Equal("CALDATO", await scanner.ScanAsync().WaitAsync(_timeout));

      PointTheCameraAt(null);
      // The picture is blank, so this scan can't find a code and stays pending.
      var scan = scanner.ScanAsync();
      // The 500 ms wait gives the camera time to deliver frames, so IsCompleted being false shows
      // no result came back, not just that none came yet.
      await Task.Delay(500);
      Assert.False(scan.IsCompleted);
      // Cancel completes the pending scan with null, not with an exception, so awaiting it returns
      // normally.
      scanner.Cancel();
      Assert.Null(await scan.WaitAsync(_timeout));
    }

    [Fact]
    public async Task ScannerViewReportsTheResolutionRefreshesItsPageAndRaisesResults()
    {
      PointTheCameraAt("VIEW");
      var page = new Page { BindingContext = "model" };
      var changes = new List<string>();
      // The handler is attached before the renderer exists, so every change it records comes from
      // rendering the view.
      page.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
      var view = new AVScannerView { LinkedPage = page, IsScanning = true };
      var text = new TaskCompletionSource<string>();
      view.OnScanResult += result => text.TrySetResult(result.Text);

      // The renderer sets PicResolution and refreshes LinkedPage while it is being created, before
      // any frame is scanned.
      FormsPlatform.CreateRenderer(view);
      Assert.Equal(1920, view.PicResolution.Width);
      // Exactly two BindingContext changes are expected. They are the pair that RefreshBinding
      // makes, setting null and then the old value again, so the page is refreshed once.
      Assert.Equal(new[] { "BindingContext", "BindingContext" }, changes);
      // After the refresh the page holds its original context again.
      Assert.Equal("model", page.BindingContext);
      // OnScanResult fires with the decoded text of the picture set at the start.
      Assert.Equal("VIEW", await text.Task.WaitAsync(_timeout));
      view.IsScanning = false;
    }

    [Fact]
    public void ScannerViewPausesAnalysisAndTurnsTheTorch()
    {
      var view = new AVScannerView { IsAnalyzing = false, IsTorchOn = true };
      // Values set on the view before rendering must already be on the native camera view.
      var camera = ((ScannerRenderer)FormsPlatform.CreateRenderer(view)).Control;
      Assert.False(camera.IsAnalyzing);
      Assert.True(camera.IsTorchOn);

      // Changing the Forms properties after rendering must also reach the native view, in both
      // directions.
      view.IsAnalyzing = true;
      view.IsTorchOn = false;
      Assert.True(camera.IsAnalyzing);
      Assert.False(camera.IsTorchOn);
    }

    [Fact]
    public void HybridWebViewLoadsItsPageAndHandsMessagesToTheActionUntilDisposed()
    {
      var bundled = (HybridWebViewRenderer)FormsPlatform.CreateRenderer(new HybridWebView { Uri = "index.html" });
      Assert.Equal("file://" + NSBundle.MainBundle.BundlePath + "/Content/index.html", bundled.Url.AbsoluteString);

      var view = new HybridWebView { Uri = "file:///pages/index.html" };
      var renderer = (HybridWebViewRenderer)FormsPlatform.CreateRenderer(view);
      // An absolute file URL is loaded unchanged.
      Assert.Equal("file:///pages/index.html", renderer.Url.AbsoluteString);
      string received = null;
      view.RegisterAction(data => received = data);
      // The stub web view runs no scripts, so the test calls the handler directly. The NSString
      // body reaches the registered action as a plain string.
      renderer.DidReceiveScriptMessage(null, new WKScriptMessage(new NSString("first")));
      Assert.Equal("first", received);
      // After Dispose, messages no longer reach the action, so received stays "first".
      renderer.Dispose();
      renderer.DidReceiveScriptMessage(null, new WKScriptMessage(new NSString("second")));
      Assert.Equal("first", received);
    }

    [Fact]
    public void AdjustableLabelFitsTheWidthOnOneLineOnlyWhenAsked()
    {
      // With the flag on, the label is set to one line, centred baselines and clipping, so the
      // text shrinks instead of wrapping or truncating.
      var fitted = ((AdjustableLabelRendererIOS)FormsPlatform.CreateRenderer(new AdjustableLabel { AdjustFontSizeToFitWidth = true })).Control;
      Assert.True(fitted.AdjustsFontSizeToFitWidth);
      Assert.Equal(1, (int)fitted.Lines);
      Assert.Equal(UIBaselineAdjustment.AlignCenters, fitted.BaselineAdjustment);
      Assert.Equal(UILineBreakMode.Clip, fitted.LineBreakMode);

      // With the flag off, the label keeps UIKit's defaults of baseline alignment and tail
      // truncation.
      var plain = ((AdjustableLabelRendererIOS)FormsPlatform.CreateRenderer(new AdjustableLabel())).Control;
      Assert.False(plain.AdjustsFontSizeToFitWidth);
      Assert.Equal(UIBaselineAdjustment.AlignBaselines, plain.BaselineAdjustment);
      Assert.Equal(UILineBreakMode.TailTruncation, plain.LineBreakMode);
    }

    /// <summary>
    /// Each case puts the same value on both axes. Start gives Left and Top, End gives Right and
    /// Bottom, and Center gives Center on both, while the title text alignment follows the
    /// horizontal value.
    /// </summary>
    [Theory]
    [InlineData(TextAlignment.Start, UIControlContentHorizontalAlignment.Left, UIControlContentVerticalAlignment.Top, UITextAlignment.Left)]
    [InlineData(TextAlignment.End, UIControlContentHorizontalAlignment.Right, UIControlContentVerticalAlignment.Bottom, UITextAlignment.Right)]
    [InlineData(TextAlignment.Center, UIControlContentHorizontalAlignment.Center, UIControlContentVerticalAlignment.Center, UITextAlignment.Center)]
    public void AlignableButtonMapsItsContentAlignment(TextAlignment alignment, UIControlContentHorizontalAlignment horizontal,
      UIControlContentVerticalAlignment vertical, UITextAlignment title)
    {
      var button = new AlignableButton { HorizontalContentAlignment = alignment, VerticalContentAlignment = alignment };
      var native = ((AlignableButtonRenderer)FormsPlatform.CreateRenderer(button)).Control;
      Assert.Equal(horizontal, native.HorizontalAlignment);
      Assert.Equal(vertical, native.VerticalAlignment);
      Assert.Equal(title, native.TitleLabel.TextAlignment);
      // Word wrap is expected for every alignment, so long titles break across lines.
      Assert.Equal(UILineBreakMode.WordWrap, native.TitleLabel.LineBreakMode);
    }
  }
}
