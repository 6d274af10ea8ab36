/*
 * Gives scan feedback on iOS through AudioToolbox system sounds. Success vibrates through the
 * alert-sound API, and failure plays system sound 1521. Each has a plain form and an awaitable
 * form.
 */
[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.HapticFeedbackService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using System.Threading.Tasks;
  using AudioToolbox;
  using CALDATO.Xamarin.Common.Services;

  public class HapticFeedbackService: IHapticFeedbackService
  {
    public void ScanSuccessFeedback()
    {
      SystemSound.Vibrate.PlayAlertSound();
    }

    public async Task ScanSuccessFeedbackAsync()
    {
      await SystemSound.Vibrate.PlayAlertSoundAsync();
    }

    public void ScanFailureFeedback()
    {
      var systemSound = new SystemSound(1521);
      systemSound.PlaySystemSound();
    }

    public async Task ScanFailureFeedbackAsync()
    {
      var systemSound = new SystemSound(1521);
      await systemSound.PlaySystemSoundAsync();
    }
  }
}
