// Stand-in for Apple's CoreGraphics (Quartz) as Xamarin.iOS binds it, drawing with SkiaSharp.
// Transforms keep Quartz's meaning: each new step applies before the transform already there.
namespace CoreGraphics
{
  using SkiaSharp;

  public record struct CGSize(nfloat Width, nfloat Height);

  public record struct CGRect(nfloat X, nfloat Y, nfloat Width, nfloat Height)
  {
    public CGSize Size => new CGSize(Width, Height);
  }

  public struct CGAffineTransform
  {
    internal SKMatrix Matrix;

    private CGAffineTransform(SKMatrix matrix)
    {
      Matrix = matrix;
    }

    public static CGAffineTransform MakeIdentity() => new CGAffineTransform(SKMatrix.Identity);

    public static CGAffineTransform MakeTranslation(nfloat tx, nfloat ty) => new CGAffineTransform(SKMatrix.CreateTranslation((float)tx, (float)ty));

    public static CGAffineTransform MakeScale(nfloat sx, nfloat sy) => new CGAffineTransform(SKMatrix.CreateScale((float)sx, (float)sy));

    public static CGAffineTransform Scale(CGAffineTransform transform, nfloat sx, nfloat sy) =>
      new CGAffineTransform(transform.Matrix.PreConcat(SKMatrix.CreateScale((float)sx, (float)sy)));

    public static CGAffineTransform Rotate(CGAffineTransform transform, nfloat angle) =>
      new CGAffineTransform(transform.Matrix.PreConcat(SKMatrix.CreateRotation((float)angle)));
  }

  public class CGImage(SKBitmap bitmap) : Foundation.NSObject
  {
    internal readonly SKBitmap Bitmap = bitmap;
    public int Width => Bitmap.Width;
    public int Height => Bitmap.Height;
  }

  // A bitmap context: its user space starts at the top left with y down, as UIKit's image contexts do.
  public class CGContext(SKBitmap bitmap) : Foundation.NSObject
  {
    internal readonly SKBitmap Bitmap = bitmap;
    internal readonly SKCanvas Canvas = new SKCanvas(bitmap);

    public void ScaleCTM(nfloat sx, nfloat sy) => Canvas.Scale((float)sx, (float)sy);

    public void TranslateCTM(nfloat tx, nfloat ty) => Canvas.Translate((float)tx, (float)ty);

    public void ConcatCTM(CGAffineTransform transform) => Canvas.Concat(transform.Matrix);

    // Quartz draws the image's first row at the rect's largest y.
    public void DrawImage(CGRect rect, CGImage image)
    {
      Canvas.Save();
      Canvas.Translate((float)rect.X, (float)(rect.Y + rect.Height));
      Canvas.Scale(1, -1);
      Canvas.DrawBitmap(image.Bitmap, new SKRect(0, 0, (float)rect.Width, (float)rect.Height));
      Canvas.Restore();
    }
  }
}
