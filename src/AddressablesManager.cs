/*
 * A single eagerly created instance loads Addressables content catalogs. Load fetches one fixed
 * catalog and, on success, loads the "cholera" asset and instantiates it when that load completes.
 * LoadCatalogs builds a catalog URL from each entry of a JSON list and loads the catalogs one
 * after another.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.ResourceLocations;

public class AddressablesManager
{
    // start of singletone declaration
    public static readonly AddressablesManager instance = new AddressablesManager();
    
    // end singletone declaration

    //private constructor
    private AddressablesManager() {}
    
    // make it singletone. only one copy of this class will be created by the program
    public static AddressablesManager Instance {
        get {
            return instance;
        }
    }

    public async void Load()
    {

        var handle = Addressables.LoadContentCatalogAsync("https://assets.example/unity/StandaloneWindows/catalog_remote.json");
        await handle.Task;
        Debug.Log("loaded catalogs");
        if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
        {
            Debug.Log("loading object");
           var loadHandle =  Addressables.LoadAssetAsync<GameObject>("cholera");
           // Instantiation waits for the asset load's Completed event rather than for an await, so
           // Load returns before the object appears.
           loadHandle.Completed += (obj) =>
            {
                var objectst = GameObject.Instantiate(obj.Result);
            };
        }
    }

    public async void LoadCatalogs(JSONObject data)
    {
        var platformStr = "StandaloneWindows64/";
        // This overwrites the previous assignment, so every URL uses the StandaloneOSX/ folder.
        platformStr = "StandaloneOSX/";
        for(int i=0 ; i < data.Count; i++)
        {
            // The URL is the entry's url, then the platform folder, then fileName, so "a/" and
            // "c.json" give "a/StandaloneOSX/c.json".
            string url = data[i]["url"].str + platformStr + data[i]["fileName"].str;
            var handle = Addressables.LoadContentCatalogAsync(url);
            // Each catalog is awaited before the next starts, so catalogs load in list order.
            await handle.Task;
        }
    }
}
