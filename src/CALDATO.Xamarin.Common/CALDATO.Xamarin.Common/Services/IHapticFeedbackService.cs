/*
 * Declares success and failure feedback for a scan, each in a blocking and a Task-returning form.
 */
namespace CALDATO.Xamarin.Common.Services
{
  using System.Threading.Tasks;

  public interface IHapticFeedbackService
  {
    void ScanSuccessFeedback();
    Task ScanSuccessFeedbackAsync();
    void ScanFailureFeedback();
    Task ScanFailureFeedbackAsync();
  }
}
