// Stand-in for Addressables (UnityEngine.AddressableAssets): a content catalog is fetched from its address and loads if it is served; no asset
// bundle is, so other loads fail at once and say so; sprites, missing art, load as blank placeholders.
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<IResourceLocator> LoadContentCatalogAsync(string catalogPath)
        {
            var handle = new AsyncOperationHandle<IResourceLocator>();
            UnityWebRequest request = UnityWebRequest.Get(catalogPath);
            request.SendWebRequest().completed += _ =>
            {
                bool loaded = request.result == UnityWebRequest.Result.Success;
                Debug.Log(loaded ? "Addressables: loaded catalog " + catalogPath : "Addressables: cannot load catalog " + catalogPath + ": " + request.error);
                handle.Complete(loaded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed, loaded ? new ContentCatalog() : null);
            };
            return handle;
        }

        sealed class ContentCatalog : IResourceLocator { }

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
