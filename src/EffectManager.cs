/*
 * Turns power-up messages from SmartfoxManager into two visuals. One is an icon that a PowerUp
 * component flies along a BGCcMath spline; the other is a name tag with the sender's name, avatar
 * and an icon sprite. Start subscribes OnPowerUp only outside free flight. OnDestroy reads
 * DroneSettings.freeFlight again to decide whether to unsubscribe, so the flag should keep its
 * value in between. When an icon finishes its path, its PowerUp calls PowerReachedDest.
 */
using Sfs2X.Entities.Data;
using System.Collections;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    public Transform emojiparent;

    [SerializeField]
    GameObject iconSheildFront, iconSheildBack, iconSheildLeft, iconSheildRight, iconScan, iconAmmo, iconPower, iconHealth,iconSmile,iconLike,iconHand;

    [SerializeField]
    Transform twitchItemParent,twitchItemParentLeft;

    [SerializeField]
    GameObject twitchItemPrefab;

    [SerializeField]
    Vector3 ammoPosition;

    [SerializeField]
    Sprite[] iconSprites;

    float time;
    [SerializeField]
    BansheeGz.BGSpline.Components.BGCcMath math, scocialMath;

    /// <summary>
    /// Holds only the most recently spawned icon; each CreatePowerUp call overwrites it.
    /// </summary>
    private GameObject go;

    void Start()
    {
        if(!DroneSettings.freeFlight)
        { 
            SmartfoxManager.instance.twitchPowerUp += OnPowerUp;
        }
    }

    void OnDestroy()
    {
        if(!DroneSettings.freeFlight)
        {   
            SmartfoxManager.instance.twitchPowerUp -= OnPowerUp;
        }
    }

    public void OnPowerUp(ISFSObject sfso)
    {
        // Messages that arrive after the mission is completed are dropped, whether batched or not.
        if(GameStateManager.instace.isMissionCompleted)
        {
            return;
        }
        Debug.Log("OnPowerUp "+sfso.ToJson());
        // With a BATCH array, each entry is one power-up; without it, the message itself is the
        // power-up.
        ISFSArray powerArray = sfso.GetSFSArray("BATCH");
        if (powerArray != null)
        {
            for (int i = 0; i < powerArray.Size(); i++)
            {
                CreatePowerUp(powerArray.GetSFSObject(i));
            }
        }
        else
        {
            CreatePowerUp(sfso);
        }
    }

    void CreatePowerUp(ISFSObject sfso)
    {
        Debug.Log("Create Power Up");

        int spriteID=0;
        GameObject prefab=null;
        BansheeGz.BGSpline.Components.BGCcMath curveMath=math;
        bool isSocialEmoji = false;
        // The first matching key decides, so a message with both sf and po becomes a front shield.
        // Sprite indices overlap: po, am and re reuse 0-2 like the shields, while the three social
        // keys use 4-6. iconSprites therefore needs at least seven entries for hr.
        if (sfso.ContainsKey("sf"))
        {
            prefab = iconSheildFront;
            spriteID = 0;
        }
        else if (sfso.ContainsKey("sb"))
        {
            prefab = iconSheildBack;
            spriteID = 1;
        }
        else if (sfso.ContainsKey("sl"))
        {
            prefab = iconSheildLeft;
            spriteID = 2;
        }
        else if (sfso.ContainsKey("sr"))
        {
            prefab = iconSheildRight;
            spriteID = 3;
        }
        else if (sfso.ContainsKey("sc"))
        {
        }
        else if (sfso.ContainsKey("po"))
        {
            prefab = iconPower;
            spriteID = 0;
            
        }
        else if(sfso.ContainsKey("am"))
        {
            prefab = iconAmmo;
            spriteID = 1;
            
        }
        else if (sfso.ContainsKey("re"))
        {
            prefab = iconHealth;
            spriteID = 2;
            
        }
        else if (sfso.ContainsKey("th"))
        {
            prefab = iconLike;
            curveMath= scocialMath;
            spriteID = 5;
            isSocialEmoji=true;
            
        }
        else if (sfso.ContainsKey("ha"))
        {
            prefab = iconSmile;
            curveMath= scocialMath;
            spriteID = 4;
            isSocialEmoji=true;
        }
        else if (sfso.ContainsKey("hr"))
        {
            prefab = iconHand;
            curveMath= scocialMath;
            spriteID = 6;
            isSocialEmoji=true;
            
        }
        
        // A key that sets no prefab leaves it null, so the message produces neither an icon nor a
        // name tag.
        if(prefab!=null)
        {
            go= Instantiate(prefab,emojiparent,false);
            // PowerUp.Update replaces this position on its first frame with a point on the spline.
            go.transform.position = new Vector3(0, 2000, 0);
            PowerUp spu = go.GetComponent<PowerUp>();
            // Both properties must be set before PowerUp's first Update, which dereferences them.
            spu.math = curveMath;
            spu.effectManager = this;

            // A PublicObserver sender has no avatar to download, so the tag keeps the prefab's
            // image.
            if(sfso.GetUtfString("av")=="PublicObserver")
            {
                CreateEmojiObject(null, sfso.GetUtfString("nn"), spriteID, isSocialEmoji);
            }else{
                StartCoroutine(LoadImage(sfso.GetUtfString("av"),sfso.GetUtfString("nn"),spriteID,isSocialEmoji));
            }    
        }  

    }

     /// <summary>
     /// On a download error no name tag is made, but the icon spawned earlier still flies. The
     /// request is disposed either way.
     /// </summary>
     IEnumerator LoadImage(string url, string name,int spriteID,bool isSocialEmoji)
    {
        Debug.Log("twitch"+url);
        WWW myWWW = new WWW(url);
        yield return myWWW;

        if (string.IsNullOrEmpty(myWWW.error))
        {
            CreateEmojiObject(myWWW.texture,name,spriteID,isSocialEmoji);
        }       
        myWWW.Dispose();
    }

    void CreateEmojiObject(Texture2D texture, string name,int spriteID,bool isSocialEmoji)
    {
        var item = GameObject.Instantiate(twitchItemPrefab);
        TwitchItem twitch = item.GetComponent<TwitchItem>();
        twitch.nameText.text = name;
        if(texture != null)
            twitch.image.texture = texture;
        twitch.iconImage.sprite = iconSprites[spriteID];
        // Social emojis use the left parent only when one is assigned; otherwise the tag goes
        // under twitchItemParent.
        if(isSocialEmoji && twitchItemParentLeft!=null)
        {
             item.transform.SetParent(twitchItemParentLeft,false);
        }else{
            item.transform.SetParent(twitchItemParent, false);
        }
        // Integer Random.Range excludes its maximum. 2D tags therefore land at x -150..149 and y
        // -10..9, and others at x -500..499 and y -40..39.
        if(DroneSettings.is2d)
        {
             item.transform.localPosition= new Vector3(UnityEngine.Random.Range(-150,150),UnityEngine.Random.Range(-10,10),0);
        }else{
             item.transform.localPosition= new Vector3(UnityEngine.Random.Range(-500,500),UnityEngine.Random.Range(-40,40),0);
        }
    }

    /// <summary>
    /// CreatePowerUp only checks whether the key is present, so the stored value 2 is ignored.
    /// </summary>
    void PowerUpTest(string name)
    {
        ISFSObject testPowerUp = new SFSObject();
        testPowerUp.PutInt(name, 2);
        testPowerUp.PutText("nn", "viewer01");
        testPowerUp.PutText("av", "https://static-cdn.jtvnw.net/user-default-pictures/bb97f7e6-f11a-4194-9708-52bf5a5125e8-profile_image-300x300.jpg");
        CreatePowerUp(testPowerUp);
    }

    /// <summary>
    /// Shields go to the RacingController instance and the gauges to the scene's GameManager,
    /// where they are.
    /// </summary>
    public void PowerReachedDest(PowerUpType powerUpType)
    {
        if(RacingController.instance!=null)
        {
            RacingController.instance.UpdatePowerUp(powerUpType);
        }
        FindObjectOfType<GameManager>()?.UpdatePowerUp(powerUpType);
    }

}
