// Stand-in for the device's sounds and vibration (AudioToolbox): writes a line for each sound instead of playing it.
namespace AudioToolbox
{
  using System;
  using System.Threading.Tasks;
  using Foundation;

  public class SystemSound(uint soundId) : NSObject
  {
    public static readonly SystemSound Vibrate = new SystemSound(4095);

    public void PlayAlertSound()
    {
      Console.WriteLine($"PlayAlertSound {soundId}");
    }

    public Task PlayAlertSoundAsync()
    {
      PlayAlertSound();
      return Task.CompletedTask;
    }

    public void PlaySystemSound()
    {
      Console.WriteLine($"PlaySystemSound {soundId}");
    }

    public Task PlaySystemSoundAsync()
    {
      PlaySystemSound();
      return Task.CompletedTask;
    }
  }
}
