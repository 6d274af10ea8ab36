// Stand-in for the iOS keychain (Security): a device kept in memory for the life of the program.
namespace Security
{
  using System.Collections.Generic;
  using Foundation;

  public enum SecKind { GenericPassword }
  public enum SecAccessible { AfterFirstUnlock }
  public enum SecStatusCode { Success = 0, DuplicateItem = -25299, ItemNotFound = -25300 }

  public class SecRecord(SecKind secKind) : NSObject
  {
    internal readonly SecKind Kind = secKind;

    public SecAccessible Accessible { get; set; }
    public string AccessGroup { get; set; }
    public string Account { get; set; }
    public NSData ValueData { get; set; }

    internal SecRecord Copy() => (SecRecord)MemberwiseClone();

    // A query's attributes that are not set match any value.
    internal bool Matches(SecRecord query) =>
      query.Kind == Kind && (query.AccessGroup == null || query.AccessGroup == AccessGroup) && (query.Account == null || query.Account == Account);
  }

  public static class SecKeyChain
  {
    /// <summary>
    /// Any access group is accepted here, while on a device a group outside the app's keychain
    /// entitlements makes the call fail.
    /// </summary>
    private static readonly List<SecRecord> _items = new List<SecRecord>();

    public static SecStatusCode Add(SecRecord record)
    {
      if (_items.Exists(i => i.Kind == record.Kind && i.AccessGroup == record.AccessGroup && i.Account == record.Account))
        return SecStatusCode.DuplicateItem;
      _items.Add(record.Copy());
      return SecStatusCode.Success;
    }

    public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
    {
      var item = _items.Find(i => i.Matches(query));
      result = item == null ? SecStatusCode.ItemNotFound : SecStatusCode.Success;
      return item?.Copy();
    }

    public static SecStatusCode Remove(SecRecord record)
    {
      return _items.RemoveAll(i => i.Matches(record)) > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
    }
  }
}
