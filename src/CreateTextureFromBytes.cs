using UnityEngine;

public class CreateTextureFromBytes : MonoBehaviour
{
    // Start is called before the first frame update
	
    void Start()
    {
	    int height = 30;
	    int width = 30;
	    // Thirty by thirty pixels, four bytes each in ARGB32, with no mipmaps.
	    Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
	    texture.Apply();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
