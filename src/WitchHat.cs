using UnityEngine;
using UnityEngine.UI;

public class WitchHat : MonoBehaviour 
{
    public const int LEVEL_1_PURPLE = 0;
    public const int LEVEL_2_GREEN = 1;
    public const int LEVEL_3_YELLOW = 2;
    public const int LEVEL_4_BLUE = 3;
    public const int LEVEL_5 = 4;
    public const int LEVEL_6 = 5;
    public const int LEVEL_7 = 6;

    public Sprite defaultHat;
    
    //new hats

    public Sprite winterHat;
    public Sprite wraithHat;
    public Sprite blueHat;

    //old hats
    public Sprite witchHat;   
    public Sprite studentHat;
    public Sprite crownHat;

    public Image hatImage;

    private int hatIndex;

    private Sprite[] hats;

    private bool maxHatOnStart;

    void Start () 
    {
        //this order matters! see below for magic
        hats = new Sprite[] 
        {
            defaultHat, 
            wraithHat, 
            witchHat, 
            winterHat, 
            studentHat, 
            blueHat, 
            crownHat
        };
        
        // This local hides the field; the field is set only through SetHatLevel.
        int hatIndex = Singleton<PlayerStatsManager>.Instance.GetHatIndex();

        int maxHatIndex = Singleton<PlayerStatsManager>.Instance.GetMaxHatIndex();
        
        // A saved hat beyond the unlocked maximum falls back to the maximum.
        if (hatIndex > maxHatIndex) 
        {
            hatIndex = maxHatIndex;
        }
        
        //fix for hats
        //now we add a new at the end, since new player wouldn't have max
        //it became a mess, so set this flag

        if (maxHatOnStart)
        {
            SetHatLevel(maxHatIndex);
        }
        else 
        {
            SetHatLevel(hatIndex);
        }
        
        
	}

    /// <summary>
    /// Takes effect only if called before Start runs.
    /// </summary>
    public void SetMaxHatOnStart(bool maxHatOnStart) 
    {
        this.maxHatOnStart = maxHatOnStart;
    }
    
    
    public void ChangeHat()
    {
        //use min in case someone adds a 10th hat but 
        //doesn't change the code
        //it catches it in this test

        int maxHats = Mathf.Min(Singleton<PlayerStatsManager>.Instance.GetMaxHatIndex() + 1, hats.Length);


        // One hat means only the default is unlocked, so there is nothing to switch to.
        if (maxHats <= 1)
        {
            Debug.Log("Hats: Change hat - no hats");
            return;
        }
        Debug.Log("Hats: Change hat, max = " + maxHats + ", max hat index = " + Singleton<PlayerStatsManager>.Instance.GetMaxHatIndex());


        // With max hat index 2, maxHats is 3 and the index cycles 0, 1, 2, 0.
        hatIndex = (hatIndex + 1) % maxHats;

        var hat = hats[hatIndex];
        hatImage.sprite = hat;

        Singleton<PlayerStatsManager>.Instance.SetHatIndex(hatIndex);
    }

    public void SetHatLevel(int level) 
    {
        // Wraps large levels: level 9 with 7 hats gives index 2. Unlike ChangeHat, this does not
        // save the index.
        hatIndex = level % hats.Length;

        var hat = hats[hatIndex];
        hatImage.sprite = hat;
    }

	void Update () 
    {
	    
	}
}
