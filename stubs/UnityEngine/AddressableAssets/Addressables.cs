// Stand-in for Addressables (UnityEngine.AddressableAssets): no catalog or asset host is reachable here, so every load fails at once and says so;
// sprites, missing art, load as blank placeholders.
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<IResourceLocator> LoadContentCatalogAsync(string catalogPath)
        {
            return Fail<IResourceLocator>("catalog " + catalogPath);
        }

        // The project's own sprites are missing art: each loads at once as a blank placeholder named after its key.
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            if (typeof(T) == typeof(Sprite))
            {
                return new AsyncOperationHandle<T>(AsyncOperationStatus.Succeeded, (T)(object)new Sprite { name = key.ToString() });
            }
            return Fail<T>("asset " + key);
        }

        private static AsyncOperationHandle<T> Fail<T>(string what)
        {
            Debug.Log("Addressables: cannot load " + what + ": no catalog is reachable");
            return new AsyncOperationHandle<T>(AsyncOperationStatus.Failed, default);
        }
    }
}

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator { }
}
