/*
 * Stores string values as generic-password keychain items, keyed by access group and account, with
 * each value kept as UTF-8 data. Every operation has an overload that uses a default access group,
 * which is set once through SetDefaultAccessGroup. Reads give null when the query fails. Writes
 * add an item and, on a duplicate, remove the old item and add again; a null or empty value
 * removes the item instead. The Task-returning methods run synchronously and return completed
 * tasks.
 */
[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Xamarin.Common.iOS.Services.SharedSecureStorageService))]

namespace CALDATO.Xamarin.Common.iOS.Services
{
  using System;
  using Security;
  using Foundation;
  using CALDATO.Xamarin.Common.Services;
  using System.Threading.Tasks;

  public class SharedSecureStorageService: ISharedSecureStorageService
  {
    private string _defaultAccessGroup = null;
    public void SetDefaultAccessGroup(string defaultAccessGroup)
    {
      // The group may be set while it is unset, or set again to the same value; a different value
      // throws, e.g. "a" then "a" works but "a" then "b" throws. Passing null while unset leaves
      // it unset.
      if (_defaultAccessGroup == null || string.Equals(_defaultAccessGroup, defaultAccessGroup))
        _defaultAccessGroup = defaultAccessGroup;
      else
        throw new InvalidOperationException("Default Access Group previously set to a different value.");
    }

    public string DefaultAccessGroup { get {return _defaultAccessGroup;} }

    /// <summary>
    /// Part of every record built here for queries, adds and removes.
    /// </summary>
    public SecAccessible DefaultAccessible { get; set; } = SecAccessible.AfterFirstUnlock;

    public async Task<string> GetAsync(string key)
    {
      return await GetAsync(_defaultAccessGroup, key);
    }

    public Task<string> GetAsync(string accessGroup, string key)
    {
      return Task.FromResult(ValueForKey(accessGroup, key));
    }

    /// <summary>
    /// A query record with no value data; it names the item by key and group and also serves as the
    /// filter when deleting.
    /// </summary>
    private SecRecord ExistingRecordForKey(string accessGroup, string key)
    {
      return new SecRecord(SecKind.GenericPassword)
      {
        Accessible = DefaultAccessible,
        AccessGroup = accessGroup,
        Account = key
      };
    }

    private string ValueForKey(string accessGroup, string key)
    {
      using (var existingRecord = ExistingRecordForKey(accessGroup, key))
      using (var record = SecKeyChain.QueryAsRecord(existingRecord, out var resultCode))
      {
        // Any status other than Success, including item not found, gives null; the stored bytes
        // are decoded as UTF-8.
        return resultCode == SecStatusCode.Success ? NSString.FromData(record.ValueData, NSStringEncoding.UTF8) : null;
      }
    }

    public async Task SetAsync(string key, string value)
    {
      await SetAsync(_defaultAccessGroup, key, value);
    }

    public Task SetAsync(string accessGroup, string key, string value)
    {
      using (var existingRecord = ExistingRecordForKey(accessGroup, key))
      {
        // If we're setting a null or empty value than remove entire recond
        if (string.IsNullOrEmpty(value))
        {
          if (!string.IsNullOrEmpty(ValueForKey(accessGroup, key)))
          {
            RemoveRecord(existingRecord);
            return Task.CompletedTask;
          }
          else
          {
            // Remove record since the value no longer exists to be cleared
            if (ValueForKey(accessGroup, key) != null)
            {
              RemoveRecord(existingRecord);
            }
            return Task.CompletedTask;
          }
        }

        // Create a new record with the new value for this key
        using (var newRecord = CreateRecordForNewKeyValue(accessGroup, key, value))
        {
          // If add succeeds - return, otherwise load
          var errorCode = SecKeyChain.Add(newRecord);

          switch (errorCode)
          {
            case SecStatusCode.Success:
              return Task.CompletedTask;

            // Attempt to replace existing if duplicate found
            case SecStatusCode.DuplicateItem:
              // RemoveRecord either returns true or throws, so the second add always runs, and its
              // failure throws.
              if (RemoveRecord(existingRecord))
              {
                // Try to add after removing the old matching key
                errorCode = SecKeyChain.Add(newRecord);
                if (errorCode != SecStatusCode.Success)
                {
                  throw new Exception($"Error adding record: {errorCode}");
                }
              }
              break;

            default:
              throw new Exception($"Error adding record: {errorCode}");
          }

          return Task.CompletedTask;
        }
      }
    }

    private SecRecord CreateRecordForNewKeyValue(string accessGroup, string key, string value)
    {
      return new SecRecord(SecKind.GenericPassword)
      {
        Accessible = DefaultAccessible,
        AccessGroup = accessGroup,
        Account = key,
        ValueData = NSData.FromString(value, NSStringEncoding.UTF8)
      };
    }

    public bool Remove(string key)
    {
      return Remove(_defaultAccessGroup, key);
    }

    /// <summary>
    /// Queries first so that the return value tells whether an item existed; false means the query
    /// did not succeed.
    /// </summary>
    public bool Remove(string accessGroup, string key)
    {
      using (var existingRecord = ExistingRecordForKey(accessGroup, key))
      using (var record = SecKeyChain.QueryAsRecord(existingRecord, out var resultCode))
      {
        if (resultCode == SecStatusCode.Success)
        {
          RemoveRecord(existingRecord);
          return true;
        }
      }
      return false;
    }

    private bool RemoveRecord(SecRecord rec)
    {
      var errorCode = SecKeyChain.Remove(rec);
      // Item not found counts as success, so removing an absent item is not an error.
      if (errorCode != SecStatusCode.Success && errorCode != SecStatusCode.ItemNotFound)
      {
        throw new Exception($"Error removing record: {errorCode}");
      }
      return true;
    }

    public void RemoveAll()
    {
      RemoveAll(_defaultAccessGroup);
    }

    public void RemoveAll(string accessGroup)
    {
      // With no account set, this query matches every generic-password item for the group and
      // accessibility value; the status of the remove is not checked.
      using (var existingRecord = new SecRecord(SecKind.GenericPassword)
      {
        Accessible = DefaultAccessible,
        AccessGroup = accessGroup
      })
      {
        SecKeyChain.Remove(existingRecord);
      }
    }
  }
}
