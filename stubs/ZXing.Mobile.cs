// Stand-in for ZXing.Net.Mobile's iOS scanner. The camera is a device stand-in: it sees the picture in
// the file named by the environment variable CAMERA_IMAGE, read anew for each frame. Decoding is ZXing.Net's.
namespace ZXing.Mobile
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using SkiaSharp;
  using UIKit;
  using ZXing.Common;

  public class CameraResolution
  {
    public int Width { get; set; }
    public int Height { get; set; }
  }

  public class MobileBarcodeScanningOptions
  {
    public List<BarcodeFormat> PossibleFormats { get; set; }
    public bool AutoRotate { get; set; }
    public bool TryHarder { get; set; }
    public bool TryInverted { get; set; }
    public bool UseNativeScanning { get; set; }
    public Func<List<CameraResolution>, CameraResolution> CameraResolutionSelector { get; set; }
  }

  public class AVCaptureScannerView : UIView
  {
    private const int FrameInterval = 150;
    private CancellationTokenSource _scanning;

    public bool UseCustomOverlayView { get; set; }
    public UIView CustomOverlayView { get; set; }
    public MobileBarcodeScanningOptions ScanningOptions { get; set; }
    public bool IsAnalyzing { get; private set; } = true;
    public bool IsTorchOn { get; private set; }

    public void StartScanning(Action<Result> scanResultHandler, MobileBarcodeScanningOptions options = null)
    {
      options = options ?? new MobileBarcodeScanningOptions();
      // This stub offers a fixed list of three resolutions and ignores the choice; in
      // ZXing.Net.Mobile the list is the camera's own, and the chosen resolution is used for
      // capture.
      options.CameraResolutionSelector?.Invoke(new List<CameraResolution>
      {
        new CameraResolution { Width = 640, Height = 480 },
        new CameraResolution { Width = 1280, Height = 720 },
        new CameraResolution { Width = 1920, Height = 1080 }
      });
      var reader = new BarcodeReaderGeneric
      {
        AutoRotate = options.AutoRotate,
        Options = new DecodingOptions { PossibleFormats = options.PossibleFormats, TryHarder = options.TryHarder, TryInverted = options.TryInverted }
      };
      var scanning = _scanning = new CancellationTokenSource();
      Task.Run(async () =>
      {
        while (!scanning.IsCancellationRequested)
        {
          await Task.Delay(FrameInterval);
          var result = IsAnalyzing && !scanning.IsCancellationRequested ? Decode(reader) : null;
          if (result != null)
            scanResultHandler(result);
        }
      });
    }

    private static Result Decode(BarcodeReaderGeneric reader)
    {
      var picture = Environment.GetEnvironmentVariable("CAMERA_IMAGE");
      if (!File.Exists(picture))
        return null;
      using (var stored = SKBitmap.Decode(picture))
      using (var frame = stored.Copy(SKColorType.Bgra8888))
        return reader.Decode(new RGBLuminanceSource(frame.Bytes, frame.Width, frame.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
    }

    public void StopScanning()
    {
      _scanning?.Cancel();
    }

    public void PauseAnalysis()
    {
      IsAnalyzing = false;
    }

    public void ResumeAnalysis()
    {
      IsAnalyzing = true;
    }

    public void Torch(bool on)
    {
      IsTorchOn = on;
    }

    // The stand-in camera is always in focus and its picture has no preview to turn.
    public void AutoFocus()
    {
    }

    public void AutoFocus(int x, int y)
    {
    }

    public void DidRotate(UIInterfaceOrientation orientation)
    {
    }
  }

  // Scans with the same camera and decoder as the scanner view, until the first result or Cancel.
  public class MobileBarcodeScanner
  {
    private readonly AVCaptureScannerView _view = new AVCaptureScannerView();
    private readonly TaskCompletionSource<Result> _result = new TaskCompletionSource<Result>(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// This stub ignores useAVCaptureEngine and shows no scanner screen; the ZXing.Net.Mobile
    /// scanner presents its own camera view over the app.
    /// </summary>
    public Task<Result> Scan(MobileBarcodeScanningOptions options, bool useAVCaptureEngine)
    {
      _view.StartScanning(Finish, options);
      return _result.Task;
    }

    public void Cancel()
    {
      Finish(null);
    }

    private void Finish(Result result)
    {
      _view.StopScanning();
      _result.TrySetResult(result);
    }
  }
}
