/*
 * Shows health as a row of pip sprites under a parent Zombie. Awake creates one child renderer per
 * point of its maxHealth, and Calculate centres the first n pips. OnEnable restores a full row in
 * the disabled colour. Display hides pips above the current health and recentres the rest, and
 * Active and Deactive recolour every pip.
 */
using UnityEngine;

public class ZombieHealth : MonoBehaviour {
    private int maxHealth = default;
    private int currentHealth = default;
    private float healthSizeX = default;
    [SerializeField] private Color enableColor = default;
    [SerializeField] private Color disableColor = default;
    [SerializeField] private Sprite healthSprite = default;
    [SerializeField] private float healthSpacing = default;

    private Transform[] child = default;

    private SpriteRenderer[] sprite = default;

    private void Awake() {
        var zombie = GetComponentInParent<Zombie>();

        if(zombie != null) {
            // Without a Zombie among the parents no pips are created and the arrays stay unset.
            Initialize(zombie.maxHealth);
        }
    }

    private void OnEnable() {
        currentHealth = maxHealth;

        for(var i = 0; i < sprite.Length; i++) {
            sprite[i].color = disableColor;
        }

        Calculate(currentHealth);
    }

    private void Initialize(int health) {
        maxHealth = health;
        child = new Transform[health];
        sprite = new SpriteRenderer[health];

        for(var i = 0; i < health; i++) {
            var obj = new GameObject("Health");
            obj.transform.parent = gameObject.transform;
            child[i] = obj.transform;

            var rend = obj.AddComponent<SpriteRenderer>();
            rend.sortingLayerName = "Stickman";
            rend.sprite = healthSprite;
            rend.color = disableColor;
            sprite[i] = rend;
        }

        // All pips share one sprite, so the first one's width serves for layout, and health must
        // be at least 1.
        healthSizeX = sprite[0].size.x;
    }

    private void Calculate(int health) {
        // distance is the centre of the leftmost pip. Width 0.5, spacing 0.1 and 3 pips make a row
        // 1.7 wide, so -0.85 + 0.25 = -0.6, and the pips land at -0.6, 0 and 0.6.
        var distance = ((healthSizeX * health) + (healthSpacing * (health - 1))) / -2f + (healthSizeX / 2f);

        for(var i = 0; i < health; i++) {
            if(child[i].gameObject.activeInHierarchy == false) {
                // Reactivating here is how OnEnable brings back pips that Display hid.
                child[i].gameObject.SetActive(true);
            }

            child[i].localPosition = new Vector3(distance + (i * healthSizeX) + (healthSpacing * i), 0f, 0f);
        }
    }

    public void Display(int health) {
        for(var i = maxHealth - 1; i >= health; i--) {
            if(child[i].gameObject.activeInHierarchy == true) {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        Calculate(health);
    }

    public void Active() {
        for(var i = 0; i < sprite.Length; i++) {
            sprite[i].color = enableColor;
        }
    }

    public void Deactive() {
        for(var i = 0; i < sprite.Length; i++) {
            sprite[i].color = disableColor;
        }
    }
}
