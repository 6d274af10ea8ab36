// Stand-in for Apple's Foundation framework as Xamarin.iOS binds it: only the members that the library calls.
// The app bundle is the running program's folder; the skip-backup flags are kept in memory.
namespace Foundation
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  public class NSObject : IDisposable
  {
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// This stub releases nothing, so Dispose has no effect, unlike Xamarin.iOS, where
    /// Dispose(true) releases the native object.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }
  }

  public sealed class PreserveAttribute : Attribute
  {
    public bool AllMembers;
  }

  public class NSError : NSObject
  {
  }

  public class NSSet : NSObject
  {
  }

  public class NSUuid : NSObject
  {
    private readonly Guid _value = Guid.NewGuid();

    public string AsString()
    {
      return _value.ToString().ToUpperInvariant();
    }
  }

  public class NSBundle : NSObject
  {
    public static NSBundle MainBundle { get; } = new NSBundle();

    public string BundlePath => Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);

    public string ResourcePath => BundlePath;

    public string PathForResource(string name, string ofType)
    {
      var path = Path.Combine(BundlePath, name + "." + ofType);
      return File.Exists(path) ? path : null;
    }
  }

  public class NSFileManager : NSObject
  {
    private static readonly Dictionary<string, bool> _skipBackup = new Dictionary<string, bool>();

    public static NSError SetSkipBackupAttribute(string filename, bool skipBackup)
    {
      if (!File.Exists(filename))
        return new NSError();
      _skipBackup[Path.GetFullPath(filename)] = skipBackup;
      return null;
    }

    public static bool GetSkipBackupAttribute(string filename)
    {
      return _skipBackup.TryGetValue(Path.GetFullPath(filename), out var skipBackup) && skipBackup;
    }
  }

  public enum NSStringEncoding { UTF8 = 4 }

  public class NSData(byte[] bytes) : NSObject
  {
    internal readonly byte[] Bytes = bytes;

    public static NSData FromString(string s, NSStringEncoding encoding)
    {
      return new NSData(Encoding.UTF8.GetBytes(s));
    }

    public Stream AsStream()
    {
      return new MemoryStream(Bytes, false);
    }
  }

  public class NSString(string value) : NSObject
  {
    private readonly string _value = value;

    public static NSString FromData(NSData data, NSStringEncoding encoding)
    {
      return new NSString(Encoding.UTF8.GetString(data.Bytes));
    }

    public static explicit operator NSString(string value) => new NSString(value);

    public static implicit operator string(NSString value) => value?._value;

    public override string ToString() => _value;
  }

  public class NSUrl : NSObject
  {
    public NSUrl(string urlString)
    {
      AbsoluteString = urlString;
    }

    // A file URL.
    public NSUrl(string path, bool isDir) : this(new Uri(path).AbsoluteUri)
    {
    }

    public string AbsoluteString { get; }
  }

  public class NSUrlRequest(NSUrl url) : NSObject
  {
    public NSUrl Url { get; } = url;
  }
}
