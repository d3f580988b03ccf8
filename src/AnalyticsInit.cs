using UnityEngine;
//Write this at the top of every class which uses the Unity Services Core package

using Unity.Services.Core;
//Write this at the top of every class which uses the Analytics Service
using Unity.Services.Analytics;
using UnityEngine.Scripting;

public class AnalyticsInit : MonoBehaviour
{
    // Start is called before the first frame update
    async void Start()
    {
        //Initialize the Unity Services engine
        await UnityServices.InitializeAsync();
        // Runs only after InitializeAsync completes, because collection needs the services up
        // first. If initialisation throws, this line is skipped.
        AskForConsent();
    }
    void AskForConsent()
    {
        //In our test application we are simply accepting the consent flow, but in a publishable application we would provide UI for choosing whether or not to opt into data collection
        ConsentGiven();
    }
    void ConsentGiven()
    {
        //You can now begin data collection using the start data collection method.
        AnalyticsService.Instance.StartDataCollection();
    }
}
