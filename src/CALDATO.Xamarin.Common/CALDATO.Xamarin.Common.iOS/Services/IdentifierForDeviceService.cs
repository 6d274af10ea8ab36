/*
 * Exposes the device's vendor identifier as a UUID string and the user-assigned device name, both
 * read from UIDevice.CurrentDevice on each property access.
 */
[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.IdentifierForDeviceService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using CALDATO.Xamarin.Common.Services;
  using UIKit;

  public class IdentifierForDeviceService: IIdentifierForDevice
  {
    public string IdentifierForVendor => UIDevice.CurrentDevice.IdentifierForVendor.AsString();

    public string UserDeviceName => UIDevice.CurrentDevice.Name;
  }
}
