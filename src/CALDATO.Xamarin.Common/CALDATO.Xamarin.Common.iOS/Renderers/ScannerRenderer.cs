/*
 * Renders an AVScannerView as a ZXing AVCaptureScannerView. It builds the native scanner once,
 * wires the element's autofocus requests to it, and mirrors the element's IsScanning, IsAnalyzing
 * and IsTorchOn values onto it. The starting values are applied when the native view is created;
 * later changes arrive through OnElementPropertyChanged. Touches trigger a general autofocus, and
 * each layout pass hands the current interface orientation to the scanner.
 */
[assembly: Xamarin.Forms.Platform.iOS.ExportRenderer(typeof(CALDATO.Xamarin.Common.Helpers.AVScannerView), typeof(CALDATO.Xamarin.Common.iOS.Renderers.ScannerRenderer))]

namespace CALDATO.Xamarin.Common.iOS.Renderers
{
  using System;
  using System.ComponentModel;
  using CoreGraphics;
  using global::Xamarin.Forms;
  using global::Xamarin.Forms.Platform.iOS;
  using Foundation;
  using Helpers;
  using CALDATO.Xamarin.Common.iOS.Overlays;
  using CALDATO.Xamarin.Common.Utils;
  using UIKit;
  using ZXing;
  using ZXing.Mobile;

  /// <summary>
  /// Keeps every member from being stripped by the Xamarin linker.
  /// </summary>
  [Preserve(AllMembers = true)]
  public class ScannerRenderer: ViewRenderer<AVScannerView, AVCaptureScannerView>
  {
    protected AVScannerView FormsView = null;
    protected AVCaptureScannerView AvCaptureView = null;

    /// <summary>
    /// Does no work; calling it only gives startup code a reference to this type.
    /// </summary>
    public static void Init()
    {
      var temp = DateTime.Now;
    }

    protected override void OnElementChanged(ElementChangedEventArgs<AVScannerView> e)
    {
      this.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;

      FormsView = this.Element;

      // The native scanner is built only once, so the autofocus handler and the resolution
      // callback stay bound to the element and event args of this first call.
      if (this.AvCaptureView == null)
      {
        FormsView.AutoFocusRequested += (int x, int y) =>
        	{
            if (AvCaptureView != null)
            {
              // Negative x and y together mean no point was given, so a general autofocus runs;
              // otherwise focus is requested at (x, y).
              if (x < 0 && y < 0)
                AvCaptureView.AutoFocus();
              else
                AvCaptureView.AutoFocus(x, y);
            }
          };

        AvCaptureView = new AVCaptureScannerView
        {
          UseCustomOverlayView = true,
          CustomOverlayView = new AVCaptureCustomOverlayView(new CGRect(0, 0, this.Frame.Width, this.Frame.Height)),
          AutoresizingMask = UIViewAutoresizing.FlexibleDimensions,
          ScanningOptions = new MobileBarcodeScanningOptions
          {
            PossibleFormats = FormsView.PossibleFormats,
            AutoRotate = true, // set to true to enable auto rotation
            TryHarder = true, // set to true to try harder to read a barcode
            TryInverted = true, // set to true to also search for inverted codes
            UseNativeScanning = true, // set to true to use native scanning (faster)
            CameraResolutionSelector = (availableResolutions) =>
            {
              // Uses 800x600 when no resolutions are reported; otherwise takes the last entry,
              // e.g. with three entries it picks index 2.
              var selectedResolution = availableResolutions == null || availableResolutions.Count < 1
                                                   ? new CameraResolution { Width = 800, Height = 600 }
                                                   : availableResolutions[availableResolutions.Count - 1];

              // The chosen resolution is also stored on the element, and the element's linked page
              // refreshes its bindings.
              if (e != null)
              {
                e.NewElement.PicResolution = selectedResolution;
                e.NewElement.LinkedPage.RefreshBinding();
              }

              return selectedResolution;
            }
          }
        };

        this.SetNativeControl(AvCaptureView);

        // Applies the element's state as it is at creation. This first start uses the options
        // built above; later restarts through IsScanning use FormsView.Options instead.
        if (FormsView.IsScanning)
          AvCaptureView.StartScanning(FormsView.RaiseScanResult, AvCaptureView.ScanningOptions);
        if (!FormsView.IsAnalyzing)
          AvCaptureView.PauseAnalysis();
        if (FormsView.IsTorchOn)
          AvCaptureView.Torch(FormsView.IsTorchOn);
      }

      base.OnElementChanged(e);
    }


    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnElementPropertyChanged(sender, e);

      // Changes that arrive before the native scanner exists are ignored; their current values are
      // read when it is created.
      if (this.AvCaptureView == null)
        return;

      // Property names are matched as literal strings, so renaming these properties on
      // AVScannerView needs matching changes here.
      switch (e.PropertyName)
      {
        case "IsTorchOn":
          AvCaptureView.Torch(FormsView.IsTorchOn);
          break;
        case "IsScanning":
          if (FormsView.IsScanning)
            AvCaptureView.StartScanning(FormsView.RaiseScanResult, FormsView.Options);
          else
            AvCaptureView.StopScanning();
          break;
        case "IsAnalyzing":
          if (FormsView.IsAnalyzing)
            AvCaptureView.ResumeAnalysis();
          else
            AvCaptureView.PauseAnalysis();
          break;
      }
    }

    public override void TouchesEnded(NSSet touches, UIEvent evt)
    {
      base.TouchesEnded(touches, evt);

      AvCaptureView.AutoFocus();
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();

      // Starts from the status bar orientation and prefers the view controller's orientation when
      // a controller is attached.
      var orientation = UIApplication.SharedApplication.StatusBarOrientation;

      if (ViewController != null)
        orientation = ViewController.InterfaceOrientation;

      AvCaptureView.DidRotate(orientation);
    }
  }
}
