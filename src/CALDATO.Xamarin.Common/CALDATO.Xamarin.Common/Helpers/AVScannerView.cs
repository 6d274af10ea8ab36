/*
 * A Forms view that holds scanner settings as bindable properties and passes calls on as events;
 * it reads no camera and decodes nothing itself. AutoFocus turns a focus request into
 * AutoFocusRequested for whatever subscribes. RaiseScanResult lets code outside the class hand a
 * decoded Result to OnScanResult's subscribers, since C# lets only the declaring class raise an
 * event.
 */
namespace CALDATO.Xamarin.Common.Helpers
{
  using System;
  using System.Collections.Generic;
  using global::Xamarin.Forms;
  using ZXing;
  using ZXing.Mobile;

  public class AVScannerView : View
  {
    /// <summary>
    /// Only IsAnalyzing starts true; IsScanning and IsTorchOn start false, and Options,
    /// PossibleFormats, PicResolution and LinkedPage stay null until set.
    /// </summary>
    public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(AVScannerView), false);
    public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(AVScannerView), true);
    public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(AVScannerView), false);
    public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(MobileBarcodeScanningOptions), typeof(AVScannerView));
    public static readonly BindableProperty PossibleFormatsProperty = BindableProperty.Create(nameof(PossibleFormats), typeof(List<BarcodeFormat>), typeof(AVScannerView));
    public static readonly BindableProperty PicResolutionProperty = BindableProperty.Create(nameof(PicResolution), typeof(CameraResolution), typeof(AVScannerView));
    public static readonly BindableProperty LinkedPageProperty = BindableProperty.Create(nameof(LinkedPage), typeof(Page), typeof(AVScannerView));

    // x and y are -1 when no point is given.
    public event Action<int, int> AutoFocusRequested;
    public event Action<Result> OnScanResult;

    public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
    public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
    public bool IsTorchOn { get => (bool)GetValue(IsTorchOnProperty); set => SetValue(IsTorchOnProperty, value); }
    public MobileBarcodeScanningOptions Options { get => (MobileBarcodeScanningOptions)GetValue(OptionsProperty); set => SetValue(OptionsProperty, value); }
    public List<BarcodeFormat> PossibleFormats { get => (List<BarcodeFormat>)GetValue(PossibleFormatsProperty); set => SetValue(PossibleFormatsProperty, value); }
    public CameraResolution PicResolution { get => (CameraResolution)GetValue(PicResolutionProperty); set => SetValue(PicResolutionProperty, value); }
    public Page LinkedPage { get => (Page)GetValue(LinkedPageProperty); set => SetValue(LinkedPageProperty, value); }

    public void AutoFocus()
    {
      AutoFocus(-1, -1);
    }

    /// <summary>
    /// The view does no focusing itself: the request goes only to AutoFocusRequested's subscribers,
    /// and with none the call does nothing.
    /// </summary>
    public void AutoFocus(int x, int y)
    {
      AutoFocusRequested?.Invoke(x, y);
    }

    /// <summary>
    /// With no subscriber the result is dropped; handlers run on the caller's thread before this
    /// returns.
    /// </summary>
    public void RaiseScanResult(Result result)
    {
      OnScanResult?.Invoke(result);
    }
  }
}
