/*
 * Normalises camera photos on iOS. It redraws a UIImage as an upright bitmap, baking its
 * orientation flag into the pixels and scaling it down so neither side exceeds a limit. It also
 * reports the rotation in degrees that an image's orientation calls for. The path-based entry
 * loads the file, redraws it with a 1000-pixel limit and returns the JPEG data as a stream; the
 * static overload does the drawing and takes any limit.
 */
[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.PhotoRotationService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using System;
  using System.IO;
  using CoreGraphics;
  using Foundation;
  using UIKit;
  using CALDATO.Xamarin.Common.Services;

  public class PhotoRotationService: IPhotoRotationService
  {
    public Stream RotateCameraImageToProperOrientation(string filePath)
    {
      var sourceImage = new UIImage(filePath);
      var finalImage = RotateCameraImageToProperOrientation(sourceImage, maxResolution: 1000);
      return finalImage.AsJPEG().AsStream();
    }


    public static UIImage RotateCameraImageToProperOrientation(UIImage imageSource, nfloat maxResolution)
    {
      var imgRef = imageSource.CGImage;
      var width = (nfloat)imgRef.Width;
      var height = (nfloat)imgRef.Height;
      var bounds = new CGRect(0, 0, width, height);
      nfloat scaleRatio = 1;

      // Uses the smaller factor so the aspect ratio holds, e.g. 4000x3000 with a limit of 1000
      // gives min(0.25, 0.333) = 0.25 and bounds of 1000x750; images within the limit keep a ratio
      // of 1.
      if (width > maxResolution || height > maxResolution)
      {
        scaleRatio = (nfloat)Math.Min(maxResolution / bounds.Width, maxResolution / bounds.Height);
        bounds.Height = bounds.Height * scaleRatio;
        bounds.Width = bounds.Width * scaleRatio;
      }

      var boundHeight = default(nfloat);
      var transform = CGAffineTransform.MakeIdentity();
      var orient = imageSource.Orientation;

      var imageSize = new CGSize(imgRef.Width, imgRef.Height);

      // Builds a transform in source pixel space that maps the stored pixels to upright; for the
      // four quarter-turn orientations the output bounds also swap width and height.
      switch (orient)
      {
        case UIImageOrientation.Up: //EXIF = 1
          transform = CGAffineTransform.MakeIdentity();
          break;

        case UIImageOrientation.UpMirrored: //EXIF = 2
          transform = CGAffineTransform.MakeTranslation(imageSize.Width, 0);
          transform = CGAffineTransform.Scale(transform, -1.0f, 1.0f);
          break;

        case UIImageOrientation.Down: //EXIF = 3
          transform = CGAffineTransform.MakeTranslation(imageSize.Width, imageSize.Height);
          transform = CGAffineTransform.Rotate(transform, (nfloat)Math.PI);
          break;

        case UIImageOrientation.DownMirrored: //EXIF = 4
          transform = CGAffineTransform.MakeTranslation(0, imageSize.Height);
          transform = CGAffineTransform.Scale(transform, 1.0f, -1.0f);
          break;

        case UIImageOrientation.Left: //EXIF = 8
          // The output becomes the transposed size, e.g. 1000x750 stored pixels become a 750x1000
          // upright canvas.
          boundHeight = bounds.Height;
          bounds.Height = bounds.Width;
          bounds.Width = boundHeight;
          transform = CGAffineTransform.MakeTranslation(0, imageSize.Width);
          transform = CGAffineTransform.Rotate(transform, 3 * (nfloat)Math.PI / 2);
          break;

        case UIImageOrientation.LeftMirrored: //EXIF = 5
          boundHeight = bounds.Height;
          bounds.Height = bounds.Width;
          bounds.Width = boundHeight;
          transform = CGAffineTransform.MakeTranslation(imageSize.Height, imageSize.Width);
          transform = CGAffineTransform.Scale(transform, -1.0f, 1.0f);
          transform = CGAffineTransform.Rotate(transform, 3 * (nfloat)Math.PI / 2);
          break;

        case UIImageOrientation.Right: //EXIF = 6
          boundHeight = bounds.Height;
          bounds.Height = bounds.Width;
          bounds.Width = boundHeight;
          transform = CGAffineTransform.MakeTranslation(imageSize.Height, 0);
          transform = CGAffineTransform.Rotate(transform, (nfloat)Math.PI / 2);
          break;

        case UIImageOrientation.RightMirrored: //EXIF = 7
          boundHeight = bounds.Height;
          bounds.Height = bounds.Width;
          bounds.Width = boundHeight;
          transform = CGAffineTransform.MakeScale(-1.0f, 1.0f);
          transform = CGAffineTransform.Rotate(transform, (nfloat)Math.PI / 2);
          break;
      }

      // The context takes the final scaled and possibly swapped size, while drawing below happens
      // in unscaled source coordinates. The CTM therefore first scales by scaleRatio and flips one
      // axis, because Core Graphics draws images with a bottom-left origin.
      UIGraphics.BeginImageContext(bounds.Size);
      var context = UIGraphics.GetCurrentContext();

      // Left and Right flip horizontally and shift x by the source height; every other orientation
      // flips vertically and shifts y by the source height.
      if (orient == UIImageOrientation.Right || orient == UIImageOrientation.Left)
      {
        context.ScaleCTM(-scaleRatio, scaleRatio);
        context.TranslateCTM(-height, 0);
      }
      else
      {
        context.ScaleCTM(scaleRatio, -scaleRatio);
        context.TranslateCTM(0, -height);
      }

      context.ConcatCTM(transform);
      // Draws the full-size source rectangle; the CTM maps it onto the scaled output, so only the
      // canvas size changes with the limit.
      context.DrawImage(new CGRect(0, 0, width, height), imgRef);

      // The image is copied out before the context is closed, because the context's contents are
      // gone after EndImageContext.
      var imageCopy = UIGraphics.GetImageFromCurrentImageContext();
      UIGraphics.EndImageContext();

      return imageCopy;
    }

    /// <summary>
    /// Returns degrees from orientation alone, ignoring mirroring: Up 0, Down 180, Left 90, Right
    /// 270, and any other value 0; the loaded image is disposed before returning.
    /// </summary>
    public double GetCameraImageRotationCorrection(string filePath)
    {
      using (var image = new UIImage(filePath))
      {
        var orientation = image.Orientation;

        switch (orientation)
        {
          case UIImageOrientation.Up: //EXIF = 1
          case UIImageOrientation.UpMirrored: //EXIF = 2
            return 0;

          case UIImageOrientation.Down: //EXIF = 3
          case UIImageOrientation.DownMirrored: //EXIF = 4
            return 180;

          case UIImageOrientation.Left: //EXIF = 8
          case UIImageOrientation.LeftMirrored: //EXIF = 5
            return 90;

          case UIImageOrientation.Right: //EXIF = 6
          case UIImageOrientation.RightMirrored: //EXIF = 7
            return 270;

          default:
            return 0;
        }
      }
    }
  }
}
