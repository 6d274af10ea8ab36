/*
 * Declares string storage by key, where each get, set and remove comes in a form with an explicit
 * access group and one without, beside a default group that can be set and read.
 */
namespace CALDATO.Xamarin.Common.Services
{
  using System.Threading.Tasks;

  public interface ISharedSecureStorageService
  {
    void SetDefaultAccessGroup(string defaultAccessGroup);
    string DefaultAccessGroup { get; }
    Task<string> GetAsync(string key);
    Task<string> GetAsync(string accessGroup, string key);
    Task SetAsync(string key, string value);
    Task SetAsync(string accessGroup, string key, string value);
    bool Remove(string key);
    bool Remove(string accessGroup, string key);
    void RemoveAll();
    void RemoveAll(string accessGroup);
  }
}
