/*
 * Sets up one level marker on the map from its own children and the stored progress.
 * FetchLevelProgress must run first: it reads the level number from the object's name, finds the
 * Point button, the level label, the star objects and the glow, and wires up the button click. The
 * view then shows either the locked sprite for a negative star count or the solved sprite with one
 * star object chosen by the count. GlowBounceAsCurrentActiveLevel switches the marker to the
 * active look. A click reaches the map controller only for levels that are not locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelPointScript : MonoBehaviour {

    private Image levelImage;
    private Image glow;

    private GameObject[] stars = new GameObject[3];

    /// <summary>
    /// Stays at -1 until FetchLevelProgress reads the real number.
    /// </summary>
    private int levelNumber = -1;

    public void FetchLevelProgress() {
        string name = this.name;
        // The object must be named with the bare level number, such as "12"; any other name makes
        // int.Parse throw.
        levelNumber = int.Parse(name);
        
        Transform point = null;
        foreach(Transform child in this.transform) {
            if (child.tag == "Point") {
                point = child;
                break;
            }
        }
        
        if (point == null) {
            Debug.LogError("no point found found in level prefab " + name);
            return;
        }

        Button button = point.GetComponent<Button>();
        // Clearing the listeners first stops a repeated call from adding a second click handler.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnLevelSelected());
        
        levelImage = point.GetComponent<Image>();

        Text levelNameText = null;
        foreach(Transform child in point) {
            if (child.tag == "Level name") {
                levelNameText = child.GetComponent<Text>();
                break;
            }
        }

        // The stars and the glow are found by name among direct children only; all four must exist
        // for the view methods to work.
        foreach(Transform child in this.transform) {
            if (child.name == "Star 1") {
                stars[0] = child.gameObject;
            }
            if (child.name == "Star 2") {
                stars[1] = child.gameObject;
            }
            if (child.name == "Star 3") {
                stars[2] = child.gameObject;
            }
            if (child.name == "Glow") {
                glow = child.GetComponent<Image>();
            }
        }
        
        if (levelNameText != null) {
            levelNameText.text = name;
        } else {
            Debug.LogError("no level name text found in level prefab" + name);
        }

        InvalidateLevelView();
    }

    private void Awake() {
    }

    private void InvalidateLevelView() {
        int stars = Singleton<LevelManager>.Instance.GetStarsCount(levelNumber);
        if (levelNumber < 3) {
            Debug.Log("Level " + levelNumber + " stars: " + stars);
        }


        // A negative count marks a level that is still locked.
        if (stars < 0) {
            foreach(GameObject star in this.stars) {
                star.gameObject.SetActive(false);
            }
            Sprite sprite = Resources.Load<Sprite>("map_level_not_solved");
            this.levelImage.sprite = sprite;
            
            this.glow.gameObject.SetActive(false);
        } else {
            Sprite sprite = Resources.Load<Sprite>("map_level_solved");
            this.levelImage.sprite = sprite;
            
            // Only the star object matching the count is shown; a count of 0 or above 3 leaves the
            // star objects as they were.
            switch(stars) {
                case 1:
                    this.stars[0].gameObject.SetActive(true);
                    this.stars[1].gameObject.SetActive(false);
                    this.stars[2].gameObject.SetActive(false);
                    break;
                case 2:
                    this.stars[0].gameObject.SetActive(false);
                    this.stars[1].gameObject.SetActive(true);
                    this.stars[2].gameObject.SetActive(false);
                    break;
                case 3:
                    this.stars[0].gameObject.SetActive(false);
                    this.stars[1].gameObject.SetActive(false);
                    this.stars[2].gameObject.SetActive(true);
                    break;
            }
            
            this.glow.gameObject.SetActive(false);
        }
    }

    public void GlowBounceAsCurrentActiveLevel() {
        Debug.Log("LevelPoint: GlowBounceAsCurrentActiveLevel in level " + this.name);
        foreach(GameObject star in this.stars) {
            star.gameObject.SetActive(false);
        }
        Sprite sprite = Resources.Load<Sprite>("map_level_active");
        this.levelImage.sprite = sprite;
        
        this.glow.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnLevelSelected() {
    
        int stars = Singleton<LevelManager>.Instance.GetStarsCount(levelNumber);
        if (stars >= 0) {
            
            // The map controller is looked up by tag on every click, so an object tagged "Map
            // Controller" must exist in the scene.
            GameObject mapControllerObj = GameObject.FindGameObjectWithTag("Map Controller");
            MapController mapController = mapControllerObj.GetComponent<MapController>(); 
            mapController.OnLevelClickedOnMap(levelNumber);
        } else {
            Debug.Log("level " + levelNumber + " is still locked");
        }
    }
}
