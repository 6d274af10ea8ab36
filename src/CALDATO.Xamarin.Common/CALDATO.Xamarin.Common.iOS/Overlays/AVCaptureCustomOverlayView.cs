namespace CALDATO.Xamarin.Common.iOS.Overlays
{
  using CoreGraphics;
  using UIKit;

  // The view laid over the camera picture.
  public class AVCaptureCustomOverlayView : UIView
  {
    public AVCaptureCustomOverlayView(CGRect frame) : base(frame)
    {
    }
  }
}
