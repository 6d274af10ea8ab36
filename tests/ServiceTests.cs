[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Threading.Tasks;
  using CALDATO.Xamarin.Common.iOS;
  using CALDATO.Xamarin.Common.Services;
  using Foundation;
  using SkiaSharp;
  using Xamarin.Forms;
  using Xunit;

  public class ServiceTests
  {
    /// <summary>
    /// Init takes the test instance; the first test shows that its assembly becomes the source of
    /// manifest resources.
    /// </summary>
    public ServiceTests()
    {
      Platform.Init(this);
    }

    [Fact]
    public void InitHandsTheAppAssemblyToTheFileService()
    {
      // The parts Tests, Data and hello.txt name the resource embedded in this test assembly. A
      // null first argument still finds it.
      using (var reader = new StreamReader(DependencyService.Get<IFileService>().GetManifestResourceStream(null, "Tests", "Data", "hello.txt")))
        Assert.Equal("hello", reader.ReadToEnd());
    }

    [Fact]
    public async Task FileServiceGivesFoldersAndResourcesAndCopiesStreams()
    {
      var files = DependencyService.Get<IFileService>();
      var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
      var bundle = Path.GetDirectoryName(GetType().Assembly.Location);
      // On iOS the cache folder is the sandbox's tmp folder, which sits beside Documents, so it is
      // given as Documents/../tmp without normalising.
      Assert.Equal(documents, files.GetFolderPath(Folder.Document));
      Assert.Equal(Path.Combine(documents, "..", "tmp"), files.GetFolderPath(Folder.Cache));
      // Both resource folders are the folder of the test assembly, which here plays the app
      // bundle.
      Assert.Equal(bundle, files.GetFolderPath(Folder.Resource));
      Assert.Equal(bundle, files.GetFolderPath(Folder.FormsResource));
      // A Folder value with no case gives NotImplementedException rather than a fallback path.
      Assert.Throws<NotImplementedException>(() => files.GetFolderPath((Folder)9));

      var copy = Path.Combine(bundle, "copy.txt");
      // A null name part is skipped: Tests.Data, null and hello.txt reach the same resource as the
      // first test.
      files.CopyStreamToFile(files.GetManifestResourceStream(null, "Tests.Data", null, "hello.txt"), copy);
      Assert.Equal("hello", File.ReadAllText(copy));
      Assert.Equal(copy, files.GetResourceFilePath("copy", "txt"));
      Assert.Equal("file://" + copy, files.GetResourceUrl("copy", "txt"));
      // A missing resource gives null, not an exception.
      Assert.Null(files.GetResourceFilePath("missing", "txt"));

      // Three bytes overwrite the five-byte "hello" and the file ends up exactly 3 bytes long. So
      // the copy replaces the file rather than writing over its start.
      await files.CopyStreamToFileAsync(new MemoryStream(new byte[] { 1, 2, 3 }), copy);
      Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(copy));
    }

    [Fact]
    public void SkipBackupFlagsAnExistingFileAndAnswersAnErrorForAMissingOne()
    {
      var skipBackup = DependencyService.Get<ISkipBackupService>();
      var file = Path.GetTempFileName();
      // Success returns null, and the flag can then be read back through NSFileManager.
      Assert.Null(skipBackup.SetSkipBackup(file, true));
      Assert.True(NSFileManager.GetSkipBackupAttribute(file));
      // A missing file gives an NSError as the return value; nothing is thrown.
      Assert.IsType<NSError>(skipBackup.SetSkipBackup(file + ".missing", true));
    }

    [Fact]
    public async Task SecureStorageSetsReplacesAndRemoves()
    {
      var storage = DependencyService.Get<ISharedSecureStorageService>();
      // Setting a key that exists must replace it, although the keychain's Add answers
      // DuplicateItem for an existing item.
      await storage.SetAsync("group.a", "key", "one");
      await storage.SetAsync("group.a", "key", "two");
      Assert.Equal("two", await storage.GetAsync("group.a", "key"));
      // Remove reports whether anything was removed, so the second call gives false.
      Assert.True(storage.Remove("group.a", "key"));
      Assert.False(storage.Remove("group.a", "key"));
      Assert.Null(await storage.GetAsync("group.a", "key"));

      await storage.SetAsync("group.a", "key", "three");
      // Setting an empty string leaves no value, so Get gives null just as for a removed key.
      await storage.SetAsync("group.a", "key", "");
      Assert.Null(await storage.GetAsync("group.a", "key"));
      // A null value also leaves no value.
      await storage.SetAsync("group.a", "key", null);
      Assert.Null(await storage.GetAsync("group.a", "key"));

      await storage.SetAsync("group.b", "key", "b");
      await storage.SetAsync("group.c", "key", "c");
      // RemoveAll with a group clears only that group; the same key in group.c survives.
      storage.RemoveAll("group.b");
      Assert.Null(await storage.GetAsync("group.b", "key"));
      Assert.Equal("c", await storage.GetAsync("group.c", "key"));
    }

    [Fact]
    public async Task SecureStorageDefaultGroupIsSetOnceAndServesTheCallsWithoutAGroup()
    {
      var storage = DependencyService.Get<ISharedSecureStorageService>();
      // Setting the same default group again is allowed, but changing it to another group throws
      // InvalidOperationException.
      storage.SetDefaultAccessGroup("group.default");
      storage.SetDefaultAccessGroup("group.default");
      Assert.Throws<InvalidOperationException>(() => storage.SetDefaultAccessGroup("group.other"));

      // Calls without a group use the default group, so the value can be read back by naming
      // group.default.
      await storage.SetAsync("key", "d");
      Assert.Equal("d", await storage.GetAsync("group.default", "key"));
      Assert.True(storage.Remove("key"));
      await storage.SetAsync("key", "e");
      Assert.Equal("e", await storage.GetAsync("key"));
      // RemoveAll without a group clears the default group.
      storage.RemoveAll();
      Assert.Null(await storage.GetAsync("group.default", "key"));
    }

    // A blue 1200x600 JPEG with a red mark in its stored top left corner, and the EXIF segment given.
    private static string Picture(params byte[] exif)
    {
      // The stored picture is 1200 wide and 600 high, with a 200x200 red square at its top left.
      using (var bitmap = new SKBitmap(1200, 600))
      using (var canvas = new SKCanvas(bitmap))
      using (var red = new SKPaint { Color = SKColors.Red })
      {
        canvas.Clear(SKColors.Blue);
        canvas.DrawRect(0, 0, 200, 200, red);
        var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
        var path = Path.GetTempFileName();
        // The EXIF bytes are put right after the first two bytes of the JPEG, its start marker, so
        // they come before the encoder's own segments. An empty segment leaves a plain JPEG.
        File.WriteAllBytes(path, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
        return path;
      }
    }

    [Fact]
    public void PhotoRotationTurnsAPictureStoredSidewaysUprightAndGivesItsCorrection()
    {
      var photos = DependencyService.Get<IPhotoRotationService>();
      // EXIF orientation 6: the stored picture is to be turned a quarter clockwise.
      var sideways = Picture(0xFF, 0xE1, 0, 34, 0x45, 0x78, 0x69, 0x66, 0, 0, 0x4D, 0x4D, 0, 42, 0, 0, 0, 8, 0, 1, 1, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0);
      using (var codec = SKCodec.Create(photos.RotateCameraImageToProperOrientation(sideways)))
      using (var upright = SKBitmap.Decode(codec))
      {
        // The turned picture is encoded again as a JPEG.
        Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
        // The 1200x600 picture comes back 500x1000: turned to portrait and scaled down by the same
        // factor on both sides, 600 to 500 and 1200 to 1000.
        Assert.Equal((500, 1000), (upright.Width, upright.Height));
        // Turned a quarter clockwise, the stored top-left corner moves to the top right. Scaled by
        // 5/6, the 200 px mark covers x 333 to 500 and y 0 to 167, so (450, 50) is red and (50,
        // 50) is blue.
        Assert.True(upright.GetPixel(450, 50).Red > 200, "the mark is in the top right corner");
        Assert.True(upright.GetPixel(50, 50).Blue > 200);
      }
      // Orientation 6 gives a correction of 270, and a picture without EXIF gives 0.
      Assert.Equal(270, photos.GetCameraImageRotationCorrection(sideways));
      Assert.Equal(0, photos.GetCameraImageRotationCorrection(Picture()));
    }

    [Fact]
    public async Task HapticFeedbackVibratesOnSuccessAndPlaysSound1521OnFailure()
    {
      var haptics = DependencyService.Get<IHapticFeedbackService>();
      // The AudioToolbox stub writes a line for each sound, so the console is captured to see
      // which sounds were played.
      var stdout = Console.Out;
      var output = new StringWriter();
      Console.SetOut(output);
      haptics.ScanSuccessFeedback();
      await haptics.ScanSuccessFeedbackAsync();
      haptics.ScanFailureFeedback();
      await haptics.ScanFailureFeedbackAsync();
      Console.SetOut(stdout);
      // Success plays SystemSound.Vibrate, id 4095 in the stub, as an alert sound, and failure
      // plays system sound 1521. The sync and async forms each give one line.
      Assert.Equal(new[] { "PlayAlertSound 4095", "PlayAlertSound 4095", "PlaySystemSound 1521", "PlaySystemSound 1521" },
        output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void DeviceIdentifierIsOneUuidAndTheMachineName()
    {
      var device = DependencyService.Get<IIdentifierForDevice>();
      // The vendor identifier must parse as a GUID, and two reads must give the same value.
      Assert.True(Guid.TryParse(device.IdentifierForVendor, out _));
      Assert.Equal(device.IdentifierForVendor, device.IdentifierForVendor);
      // The device name comes from the machine name.
      Assert.Equal(Environment.MachineName, device.UserDeviceName);
    }
  }
}
