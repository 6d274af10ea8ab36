/*
 * Runs an asynchronous QR scan that yields text, and can cancel it.
 */
namespace CALDATO.Xamarin.Common.Services
{
  using System.Threading.Tasks;

  public interface IQrMobileScanningService
  {
    Task<string> ScanAsync();
    void Cancel();
  }
}
