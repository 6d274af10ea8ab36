// Stand-in for Apple's UIKit as Xamarin.iOS binds it: only the members that the library calls.
// Views hold their settings and draw nothing; images are decoded, drawn and encoded with SkiaSharp.
namespace UIKit
{
  using System;
  using CoreGraphics;
  using Foundation;
  using SkiaSharp;

  public enum UIViewAutoresizing { None = 0, FlexibleDimensions = 18 }
  public enum UIInterfaceOrientation { Unknown, Portrait }
  public enum UIBaselineAdjustment { AlignBaselines, AlignCenters }
  public enum UILineBreakMode { WordWrap, Clip = 2, TailTruncation = 4 }
  public enum UITextAlignment { Left, Center, Right, Natural = 4 }
  public enum UIControlContentHorizontalAlignment { Center, Left, Right }
  public enum UIControlContentVerticalAlignment { Center, Top, Bottom }
  public enum UIImageOrientation { Up, Down, Left, Right, UpMirrored, DownMirrored, LeftMirrored, RightMirrored }

  public class UIEvent : NSObject
  {
  }

  public class UIView : NSObject
  {
    public UIView()
    {
    }

    public UIView(CGRect frame)
    {
      Frame = frame;
    }

    public CGRect Frame { get; set; }
    public UIViewAutoresizing AutoresizingMask { get; set; }

    public virtual void TouchesEnded(NSSet touches, UIEvent evt)
    {
    }

    public virtual void LayoutSubviews()
    {
    }
  }

  public class UILabel : UIView
  {
    public bool AdjustsFontSizeToFitWidth { get; set; }
    public nint Lines { get; set; } = 1;
    public UIBaselineAdjustment BaselineAdjustment { get; set; }
    public UILineBreakMode LineBreakMode { get; set; } = UILineBreakMode.TailTruncation;
    public UITextAlignment TextAlignment { get; set; } = UITextAlignment.Natural;
  }

  public class UIButton : UIView
  {
    public UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }
    public UIControlContentVerticalAlignment VerticalAlignment { get; set; }
    public UILabel TitleLabel { get; } = new UILabel();
  }

  public class UIViewController : NSObject
  {
    /// <summary>
    /// Always Portrait in this stub, as is StatusBarOrientation; in UIKit both follow the
    /// interface's current orientation.
    /// </summary>
    public UIInterfaceOrientation InterfaceOrientation { get; } = UIInterfaceOrientation.Portrait;
  }

  public class UIApplication : NSObject
  {
    public static UIApplication SharedApplication { get; } = new UIApplication();

    public UIInterfaceOrientation StatusBarOrientation { get; } = UIInterfaceOrientation.Portrait;
  }

  // The device: this machine, with one vendor id for the life of the program.
  public class UIDevice : NSObject
  {
    public static UIDevice CurrentDevice { get; } = new UIDevice();

    public string Name => Environment.MachineName;

    public NSUuid IdentifierForVendor { get; } = new NSUuid();
  }

  public class UIImage : NSObject
  {
    // Indexed by the EXIF orientation less one; SkiaSharp gives 1 for a picture without one.
    private static readonly UIImageOrientation[] _fromExif =
    {
      UIImageOrientation.Up, UIImageOrientation.UpMirrored, UIImageOrientation.Down, UIImageOrientation.DownMirrored,
      UIImageOrientation.LeftMirrored, UIImageOrientation.Right, UIImageOrientation.RightMirrored, UIImageOrientation.Left
    };

    // Keeps the pixels as they are stored, as iOS's CGImage does.
    public UIImage(string filename)
    {
      using (var codec = SKCodec.Create(filename))
      {
        CGImage = new CGImage(SKBitmap.Decode(codec));
        Orientation = _fromExif[(int)codec.EncodedOrigin - 1];
      }
    }

    internal UIImage(CGImage image)
    {
      CGImage = image;
    }

    public CGImage CGImage { get; }
    public UIImageOrientation Orientation { get; }

    /// <summary>
    /// This stub encodes the stored pixels with no orientation tag, so Orientation is lost in the
    /// JPEG, unlike UIKit, whose JPEG data records the image's orientation.
    /// </summary>
    public NSData AsJPEG()
    {
      return new NSData(CGImage.Bitmap.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
    }
  }

  // One image context at a time.
  public static class UIGraphics
  {
    private static CGContext _context;

    /// <summary>
    /// This stub replaces any open context, unlike UIKit, which stacks contexts so that
    /// EndImageContext makes the earlier one current again.
    /// </summary>
    public static void BeginImageContext(CGSize size)
    {
      _context = new CGContext(new SKBitmap((int)Math.Round((double)size.Width), (int)Math.Round((double)size.Height)));
    }

    public static CGContext GetCurrentContext()
    {
      return _context;
    }

    public static UIImage GetImageFromCurrentImageContext()
    {
      return new UIImage(new CGImage(_context.Bitmap.Copy()));
    }

    public static void EndImageContext()
    {
      _context.Canvas.Dispose();
      _context.Bitmap.Dispose();
      _context = null;
    }
  }
}
