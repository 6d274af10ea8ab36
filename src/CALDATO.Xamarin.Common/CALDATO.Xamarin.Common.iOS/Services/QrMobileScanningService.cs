[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.QrMobileScanningService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using System.Linq;
  using System.Threading.Tasks;
  using global::Xamarin.Forms;
  using Helpers;
  using CALDATO.Xamarin.Common.Services;
  using ZXing.Mobile;

  public class QrMobileScanningService: IQrMobileScanningService
  {
    private MobileBarcodeScanner _mobileBarcodeScanner;

    /// <summary>
    /// Each call creates a new scanner and keeps it so Cancel can reach it. Only QR codes are
    /// accepted, and null is returned when the scan gives no result.
    /// </summary>
    public async Task<string> ScanAsync()
    {
      var options = new MobileBarcodeScanningOptions
      {
        PossibleFormats = new System.Collections.Generic.List<ZXing.BarcodeFormat>
        {
          ZXing.BarcodeFormat.QR_CODE
        },
        AutoRotate = true, // set to true to enable auto rotation
        TryHarder = true, // set to true to try harder to read a barcode
        TryInverted = true, // set to true to also search for inverted codes
        UseNativeScanning = true, // set to true to use native scanning (faster)
        CameraResolutionSelector = (availableResolutions) =>
        {
          // Falls back to 800x600 when no resolutions are offered. Otherwise it uses the last one
          // listed.
          if (availableResolutions == null || availableResolutions.Count < 1)
            return new ZXing.Mobile.CameraResolution
            {
              Width = 800,
              Height = 600
            };
          var highrez = availableResolutions.Count - 1;
          return availableResolutions[highrez];
        }
      };

      _mobileBarcodeScanner = new MobileBarcodeScanner();
      var result = await _mobileBarcodeScanner.Scan(options, true);

      return result?.Text;
    }

    public void Cancel()
    {
      _mobileBarcodeScanner.Cancel();
      _mobileBarcodeScanner = null;
    }
  }
}
