/*
 * Gives a camera photo file as an upright image stream, or gives its rotation correction.
 */
namespace CALDATO.Xamarin.Common.Services
{
  using System.IO;

  public interface IPhotoRotationService
  {
    Stream RotateCameraImageToProperOrientation(string filePath);
    double GetCameraImageRotationCorrection(string filePath);
  }
}
