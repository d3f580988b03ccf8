/*
 * Opens the privacy policy and terms windows by instantiating each prefab under parent on first
 * request and reactivating the kept instance afterwards; the text component is fetched in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.SceneManagement;

public class PrivayPolicyTC : MonoBehaviour, IPointerClickHandler
{
    private TMP_Text text;
    [SerializeField]
    private Transform parent;
    [SerializeField]
    private GameObject privacypolicyPrefab;
    [SerializeField]
    private GameObject termsAndConditionsPrefab;

    private GameObject privacyPolicyObject;
    private GameObject termsAndConditionsObject;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TMP_Text>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OpenTermsAndConditions()
    {
        // Unity's overloaded null check is also true once the instance has been destroyed, so a
        // destroyed window is recreated rather than reactivated.
        if(termsAndConditionsObject==null)
        {
            termsAndConditionsObject = Instantiate(termsAndConditionsPrefab, parent);
        }else
        {
            termsAndConditionsObject.SetActive(true);
        }
        
    }

    public void OpenPrivacyPolicy()
    {
        if (privacyPolicyObject == null)
        {
            privacyPolicyObject = Instantiate(privacypolicyPrefab, parent);
        }else
        {
            privacyPolicyObject.SetActive(true);
        }
        
    }
}
