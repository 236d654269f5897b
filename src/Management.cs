/*
 * Runs one scene's game flow: starting a run, scoring kills, ending the run with a revive offer,
 * showing the result board, and running the weapon shop with ad-based discounts. Other objects
 * reach it through the static instance to report kills, health, skill cooldowns and global
 * slow-downs, and it updates the UI in response. Saved values such as the chosen character and
 * weapon, the blood balance, unlocked and discounted weapons, best score and rating are read from
 * and written back to Database.instance. Rewarded ads pass one callback for a completed ad and one
 * for a cancelled ad, so most popups come as Apply, Done and Cancel methods. The characterSelect
 * field picks the active Booth, and screens are switched by turning panels on and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Random = UnityEngine.Random;

public class Management : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Callers must not use it before Awake or after the
    /// object is destroyed.
    /// </summary>
    public static Management instance = null;

    /// <summary>
    /// Holds one entry per character, indexed by characterSelect. The shop buttons use the same
    /// index, so the order of booth and buttons must match.
    /// </summary>
    [System.Serializable]
    public struct Booth
    {
        public Player player;
        public Equipment equipment;
        public GameObject targetBooth;
        public InfinityScroll infinityScroll;
    }

    [Header("Scene Panel")]
    public GameObject gamePanel;
    public GameObject shopPanel;
    public GameObject losePanel;
    public GameObject rankPanel;
    public GameObject startPanel;
    public GameObject pausePanel;
    public GameObject tutorialPanel;

    [Header("Shop Panel")]
    public Text        oldPrice;
    public Text        newPrice;
    public Text        discount;
    public Text        priceText;
    public Text        totalBlood;
    public Text        description;
    public Image       bladeSellOff;
    public Image       swordSellOff;
    public Image       spearSellOff;
    public Image       gloveSellOff;
    public GameObject  buyButton;
    public Sprite      enableBorder;
    public Sprite      disableBorder;
    /// <summary>
    /// The code indexes these by character numbers 0 to 3, as used in the switch statements below.
    /// </summary>
    public Booth[]     booth;
    public Button[]    buttons;

    [Header("Game Panel")]
    public Text     currentBlood;
    public Text     currentScore;
    public Image    healthFillBar;
    public Image    uniqueSkillIcon;
    public Image    uniqueSkillCooldown;
    public Image    weaponSkillCooldown;
    public Animator bloodScreenAnimator;
    public Animator frozenScreenAnimator;

    [Header("StartPanel")]
    public GameObject rankingButton;
    public GameObject startShopButton;

    [Header("Defeat Panel")]
    public Text       resultBest;
    public Text       resultScore;
    public Text       resultBlood;
    public Text       resultKills;
    public GameObject rankButton;
    public GameObject shopButton;
    public GameObject doubleBlood;
    public GameObject replayButton;

    [Header("Game Popup")]
    public GameObject doublePopup;
    public GameObject revivePopup;
    public GameObject loginButton;
    public GameObject ratingPopup;
    public GameObject saleOffPopup;

    [Header("Other Reference")]
    public float                  scoreShowRating;
    public Transform              startingPoint;
    public Transform              gatheringPoint;
    public BlurOptimized          blur;
    public Tracking               tracking;
    public Animator[]             starRatingAnimator;

    private int    score;
    private int    blood;
    private int    kills;
    private bool   isRated;
    /// <summary>
    /// Set after the first start ad is shown. Because it is never reset, PlayGame shows that ad at
    /// most once for the object's lifetime.
    /// </summary>
    private bool   firstAds;
    private bool   slowDown;
    private bool   isGameOver;
    private bool   isTutorial;
    private int    bonusScore;
    private int    showAdscount;
    private int    gameOverCount;
    /// <summary>
    /// The weapon index offered by the current sale popup. ApplySaleOff, CloseSaleOff and
    /// SaleOffDone read it after OpenSaleOff has set it.
    /// </summary>
    private int    randomSellOff;
    private int    characterScore;
    /// <summary>
    /// weaponSelected is the weapon the player uses. weaponSelecting is the weapon being previewed
    /// in the shop. CloseShop copies the previewed one across only if it is unlocked.
    /// </summary>
    private int    weaponSelected;
    /// <summary>
    /// Lists of weapon indices. They are first loaded in ChangeShopCharacter or OpenSaleOff, so
    /// shop code reads them only after one of those has run.
    /// </summary>
    private int[]  weaponUnlock;
    /// <summary>
    /// Indices of weapons whose discount was earned through a rewarded ad. WeaponPreview and
    /// OpenSaleOff both check this list.
    /// </summary>
    private int[]  weaponSellOff;
    private int    characterSelect;
    private int    weaponSelecting;
    private int    slowDownEffective;

    private Camera360 camera360;
    /// <summary>
    /// Where the player stood before OpenShop moved it to the gathering point. CloseShop puts the
    /// player back here.
    /// </summary>
    private Vector3 savePosition;

    public int  SlowDownEffective { get { return slowDownEffective; } }
    public bool GetSlowDown { get { return slowDown; } }
    public bool GetTutorial { set { isTutorial = value; } get { return isTutorial; } }
    
    public Action startGame;
    public Action<Zombie> gameOver;

    private void Awake()
    {
        instance = this;
        camera360 = Camera.main.GetComponent<Camera360>();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void Start()
    {
        Initialize();
        ShopButtonSetup();
        gameOverCount = 0;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits the app, showing the quit ad first when remote config enables it and an
            // ad is ready.
            bool quitAds = RemoteConfigController.GetInstance()._QuitAds;

            if (quitAds && MyAdvertisement.instance.IsReadySkip())
            {
                MyAdvertisement.instance.ShowAdUnit();
                tracking.FB_NormalAdsTracking("QuitGame");
            }

            Application.Quit();
        }
    }

    private void Initialize()
    {
        // The play flow depends on this flag: when it is false, PlayGame shows the tutorial, and
        // ZombieDead ignores kills.
        isTutorial = Database.instance.Tutorial;

        if(isTutorial)
        {
            startShopButton.SetActive(true);
        }

        // A stored best score above zero means a run has already been recorded, so the ranking
        // button appears from the start.
        if (Database.instance.Score > 0)
        {
            rankingButton.SetActive(true);
        }

        weaponSelected  = Database.instance.WeaponSelect;
        characterSelect = Database.instance.CharacterSelect;
        
        // Only the selected character's player is turned on. It gets its saved weapon, starts at
        // startingPoint, and becomes the camera target.
        booth[characterSelect].player.gameObject.SetActive(true);
        booth[characterSelect].player.Initialize(weaponSelected);
        booth[characterSelect].player.transform.position = startingPoint.position;
        camera360.Target = booth[characterSelect].player.transform;
    }

    public void CloseRank()
    {
        rankPanel.SetActive(false);
        startPanel.SetActive(true);

        Audio.instance.Play("Slash Click");
    }

    public void OpenRank()
    {
        if (startPanel.activeInHierarchy)
        {
            startPanel.SetActive(false);
        }

        if (losePanel.activeInHierarchy)
        {
            losePanel.SetActive(false);
        }

        rankPanel.SetActive(true);

        // The rank is fetched and the login button hidden only when a user ID is stored. Otherwise
        // the login button stays as the panel left it.
        if (Database.instance.UserID != string.Empty)
        {
            Ranking.instance.GetRank();
            loginButton.SetActive(false);
        }

        Audio.instance.Play("Slash Click");
    }

    private void ShopButtonSetup()
    {
        for (int index = 0; index < buttons.Length; index++)
        {
            // Passing the index as a method argument gives each lambda its own copy. Capturing the
            // loop variable directly would give every button the value it has after the loop ends.
            AddListener(buttons[index], index);
        }
    }

    private void AddListener(Button button, int index)
    {
        // Each button gets two handlers: it highlights itself and then switches the shop booth to
        // that character.
        button.onClick.AddListener(() => ShowHighlight(index));
        button.onClick.AddListener(() => ChangeShopCharacter(index));
    }

    private void ShowHighlight(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.GetComponent<Image>().sprite = i == index ? enableBorder : disableBorder;
        }
    }

    /// <summary>
    /// Parks the old booth's player at the gathering point and hides it. It then saves the new
    /// character and reloads the unlock, discount and selection lists from Database, so later shop
    /// checks use fresh data. OpenShop calls this with the current character to fill the shop.
    /// </summary>
    private void ChangeShopCharacter(int index)
    {
        booth[characterSelect].player.transform.position = gatheringPoint.position;
        booth[characterSelect].player.gameObject.SetActive(false);
        booth[characterSelect].targetBooth.SetActive(false);

        characterSelect = index;

        Database.instance.CharacterSelect = characterSelect;
        weaponUnlock  = Database.instance.WeaponUnlock;
        weaponSellOff = Database.instance.WeaponSellOff;
        weaponSelected = Database.instance.WeaponSelect;

        booth[characterSelect].targetBooth.SetActive(true);
        booth[characterSelect].player.gameObject.SetActive(true);

        booth[characterSelect].infinityScroll.Display(booth[characterSelect].equipment, weaponSelected);
        WeaponPreview(weaponSelected);

        Audio.instance.Play("Slash Click");
    }

    /// <summary>
    /// Equips the previewed weapon on the booth player and shows its description. The price and buy
    /// button are shown only when the weapon is not yet unlocked. Unlocked weapons leave priceText
    /// unchanged but hide the buy button.
    /// </summary>
    public void WeaponPreview(int index)
    {
        bool isBuy = false;
        weaponSelecting = index;
        booth[characterSelect].player.Initialize(index);

        description.text = booth[characterSelect].equipment.attribute[weaponSelecting].description;

        for (int i = 0; i < weaponUnlock.Length; i++)
        {
            if (weaponUnlock[i] == index)
            {
                isBuy = true;
            }
        }

        if (!isBuy)
        {
            int price = booth[characterSelect].equipment.attribute[weaponSelecting].price;

            for (int i = 0; i < weaponSellOff.Length; i++)
            {
                if (weaponSellOff[i] == weaponSelecting)
                {
                    int saleOff   = RemoteConfigController.GetInstance()._DiscountPrice;
                    // Integer division drops the remainder before the percentage is applied. For
                    // example, with price 250 and discount 20, 250 / 100 = 2, then 2 * 20 = 40, so
                    // the shown price is 210.
                    int discounts = price / 100 * saleOff;
                    price        -= discounts;
                    break;
                }
            }

            priceText.text = price.ToString();
        }

        buyButton.SetActive(isBuy ? false : true);
    }

    /// <summary>
    /// Stops spawning, hides the HUD and tells gameOver subscribers which zombie caused the death.
    /// It then slows the camera and opens the revive popup two seconds later through Invoke.
    /// </summary>
    public void GameOver(Zombie victim)
    {
        isGameOver = true;
        ZombieSpawn.instance.StopSpawn();
        gamePanel.SetActive(false);

        gameOver.Invoke(victim);
        camera360.SlowMotion();

        Invoke("OpenRevivePopup", 2.0f);
        Audio.instance.Play("Death");
    }

    /// <summary>
    /// Clears the run counters and caches two percentage bonuses, one from the character and one
    /// from its equipped weapon, for ZombieDead to use.
    /// </summary>
    private void ResetOnStart()
    {
        isGameOver = false;
        score = kills = blood = 0;
        currentScore.text = score.ToString();
        currentBlood.text = blood.ToString();

        characterScore = booth[characterSelect].player.character.zombieKillScore;
        bonusScore = booth[characterSelect].player.equipment.attribute[weaponSelected].bonusScore;

        booth[characterSelect].player.StartGame();
    }

    /// <summary>
    /// Kills count only while isTutorial is true and the run has not ended. The bonus is a
    /// percentage of the monster's score. For example, scoreMonster 10 with bonuses 20 and 10 gives
    /// bonus 3 and result 13, which adds 39 to score and 13 to blood. The spawner receives the
    /// updated total score.
    /// </summary>
    public void ZombieDead(GameObject obj, int bothDirection, int scoreMonster)
    {
        if (!isTutorial || isGameOver)
        {
            return;
        }

        int bonus = (int)((float)scoreMonster * (characterScore + bonusScore) / 100.0f);
        int result = scoreMonster + bonus;
        score += result * 3;
        blood += result;
        kills++;
        ZombieSpawn.instance.ZombieDead(obj, bothDirection, score);
        currentScore.text = score.ToString();
        currentBlood.text = blood.ToString();
    }

    /// <summary>
    /// Every zombie in the scene dies thrown diagonally upward, away from the player's x position.
    /// The direction is (-1,1) or (1,1), normalized to about 0.707 on each axis. The spawner then
    /// clears its own state.
    /// </summary>
    private void KillAllZombie()
    {
        Zombie[] zombies = FindObjectsOfType<Zombie>();
        float playerPosX = booth[characterSelect].player.transform.position.x;

        for (int i = 0; i < zombies.Length; i++)
        {
            Vector2 end = new Vector2(zombies[i].transform.position.x, zombies[i].transform.position.y);
            var direction = zombies[i].transform.position.x < playerPosX ? new Vector2(-1.0f, 1.0f) : new Vector2(1.0f, 1.0f);

            zombies[i].Dead(direction.normalized, end);
        }
        
        ZombieSpawn.instance.KillAllZombie();
    }

    /// <summary>
    /// Banks the run's blood and stores a new best score before counting up. This way a later
    /// double-blood reward only has to add blood once more. The result buttons stay hidden for 1.25
    /// seconds, slightly longer than the one-second count-up.
    /// </summary>
    IEnumerator OpenResultBoard()
    {
        losePanel.SetActive(true);
        ActiveButtonOnCountUpDone(false);

        int bestScore = Database.instance.Score;
        Database.instance.Blood += blood;

        if (score > bestScore)
        {
            // A first best score is the moment ranking becomes available, so the ranking button is
            // switched on here.
            if(bestScore == 0)
            {
                rankingButton.SetActive(true);
            }

            Database.instance.Score = score;
        }

        // The count sound plays only when at least one result is non-zero.
        if (score != 0 || kills != 0 || blood != 0)
        {
            Audio.instance.Play("Count");
        }

        StartCoroutine(CountUp(resultBest, Database.instance.Score, 1.0f));
        StartCoroutine(CountUp(resultScore, score, 1.0f));
        StartCoroutine(CountUp(resultKills, kills, 1.0f));
        StartCoroutine(CountUp(resultBlood, blood, 1.0f));

        string className  = string.Empty;

        switch (characterSelect)
        {
            case 0: // kung fu
                className = "Kungfu Master";
                break;
            case 1: // blade
                className = "Blade Master";
                break;
            case 2: // dual blade
                className = "Dual Blade";
                break;
            case 3: // spear
                className = "Spear Knight";
                break;
        }

        tracking.GA_EndgameTracking(className, ZombieSpawn.instance.CurrentDifficult, score, weaponSelected, kills);
        tracking.FB_EndgameTracking(ZombieSpawn.instance.CurrentDifficult, className, weaponSelected, score, kills, ZombieSpawn.instance.StartDifficult);

        yield return new WaitForSeconds(1.25f);
        ActiveButtonOnCountUpDone(true);
    }

    /// <summary>
    /// Clears the field and blurs the scene behind the popup. If no rewarded ad is ready, the
    /// revive offer is skipped and the run ends as if it had been declined.
    /// </summary>
    private void OpenRevivePopup()
    {
        KillAllZombie();
        blur.enabled = true;

        if (MyAdvertisement.instance.IsReady())
        {
            revivePopup.SetActive(true);
        }
        else
        {
            CancelRevive();
        }
    }

    public void ApplyRevive()
    {
        if (MyAdvertisement.instance.IsReady())
        {
            // A completed rewarded ad revives the player; otherwise the run ends as with No thanks.
            MyAdvertisement.instance.ShowReward(ReviveDone, CancelRevive);
            tracking.GA_ReviveTracking(ZombieSpawn.instance.CurrentDifficult, "OK");
        }
    }

    public void CancelRevive()
    {
        tracking.GA_ReviveTracking(ZombieSpawn.instance.CurrentDifficult, "Cancel");

        int rating = Database.instance.Rating;

        // Goes straight to the result board unless the player has never rated and the score
        // reached scoreShowRating. In that case the rating popup is shown once, and CloseRating
        // later opens the board.
        if (rating != 0 || score < scoreShowRating)
        {
            if (MyAdvertisement.instance.IsReadySkip())
            {
                gameOverCount++;
                showAdscount = RemoteConfigController.GetInstance()._AdsTime;

                // With _AdsTime set to 3, the ad shows on the third, sixth and so on game over,
                // counting only those where a skippable ad was ready.
                if (gameOverCount % showAdscount == 0)
                {
                    MyAdvertisement.instance.ShowAdUnit();
                }

                tracking.FB_NormalAdsTracking("GameOver");
            }

            // Revive is called here on the normal path and in CloseRating on the rating path, so
            // the player is restored before the result board either way.
            booth[characterSelect].player.Revive();
            revivePopup.SetActive(false);
            StartCoroutine(OpenResultBoard());
        }
        else
        {
            revivePopup.SetActive(false);
            ratingPopup.SetActive(true);

            Database.instance.Rating = 1;
        }
    }

    /// <summary>
    /// Continues the same run: score, blood and kills are kept, the flag set by GameOver is
    /// cleared, and spawning resumes.
    /// </summary>
    private void ReviveDone()
    {
        isGameOver = false;
        revivePopup.SetActive(false);
        blur.enabled = false;

        booth[characterSelect].player.Revive();
        booth[characterSelect].player.StartGame();
        gamePanel.SetActive(true);
        ZombieSpawn.instance.NextSpawn();
        
        tracking.FB_RewardAdsTracking("Revive");
    }

    public void OpenDoubleBloodPopup()
    {
        losePanel.SetActive(false);
        doublePopup.SetActive(true);
    }

    public void ApplyDoubleBlood()
    {
        if (MyAdvertisement.instance.IsReady())
        {
            MyAdvertisement.instance.ShowReward(DoubleBloodDone, CancelDoubleBlood);
            tracking.GA_DoubleBloodTracking(ZombieSpawn.instance.CurrentDifficult, "OK");
        }
    }

    public void CancelDoubleBlood()
    {
        doublePopup.SetActive(false);
        losePanel.SetActive(true);

        tracking.GA_DoubleBloodTracking(ZombieSpawn.instance.CurrentDifficult, "Cancel");
    }

    /// <summary>
    /// OpenResultBoard has already banked blood once, so adding it again doubles the run's
    /// earnings. The result text is set directly to the doubled amount.
    /// </summary>
    private void DoubleBloodDone()
    {
        Database.instance.Blood += blood;

        resultBlood.text  = (blood * 2).ToString();
        doublePopup.SetActive(false);
        losePanel.SetActive(true);
        doubleBlood.SetActive(false);

        tracking.FB_RewardAdsTracking("DoubleBlood");
    }

    private void ActiveButtonOnCountUpDone(bool value)
    {
        rankButton.SetActive(value);
        shopButton.SetActive(value);
        replayButton.SetActive(value);

        // Double blood is offered only when a rewarded ad is ready and the run earned blood.
        doubleBlood.SetActive(value && blood > 0 && MyAdvertisement.instance.IsReady());
    }

    /// <summary>
    /// Shows the value rising in steps of 0.02 seconds. With time 1.0 there are 50 steps, each
    /// adding value / 50, and the text is rounded at each step. The last step lands on value, give
    /// or take float error before rounding.
    /// </summary>
    IEnumerator CountUp(Text text, int value, float time)
    {
        float count    = 0;
        int   length   = Mathf.RoundToInt(time / 0.02f);
        var wait = new WaitForSeconds(0.02f);

        for (int i = 0; i < length; i++)
        {
            count += (float) value / length;
            text.text = Mathf.RoundToInt(count).ToString();
            yield return wait;
        }
    }

    public void TutorialDone()
    {
        tutorialPanel.SetActive(false);
        blur.enabled = true;
        startPanel.SetActive(true);
        startShopButton.SetActive(true);
    }

    /// <summary>
    /// The start ad is tried on each press until it has been shown once. If the tutorial flag is
    /// false, the tutorial panel opens instead of a run, and TutorialDone returns to the start
    /// panel.
    /// </summary>
    public void PlayGame()
    {
        if (!firstAds)
        {
            bool startAds = RemoteConfigController.GetInstance()._StartAds;

            if (startAds && MyAdvertisement.instance.IsReadySkip())
            {
                MyAdvertisement.instance.ShowAdUnit();
                tracking.FB_NormalAdsTracking("StartGame");
                firstAds = true;
            }
        }

        if (isTutorial)
        {
            // Resets counters before the HUD is shown, so the previous run's values never appear.
            ResetOnStart();

            if (losePanel.activeInHierarchy)
            {
                losePanel.SetActive(false);
            }

            if (startPanel.activeInHierarchy)
            {
                startPanel.SetActive(false);
            }

            blur.enabled = false;
            gamePanel.SetActive(true);
            ZombieSpawn.instance.StartSpawn();
        }
        else
        {
            startPanel.SetActive(false);
            blur.enabled = false;
            tutorialPanel.SetActive(true);
        }

        Audio.instance.Play("Slash Click");
    }

    /// <summary>
    /// Opens the shop directly when no rewarded ad is ready or the remote discount is zero.
    /// Otherwise it offers a random weapon that is neither unlocked nor already discounted. Weapon
    /// 0 is never offered.
    /// </summary>
    public void OpenSaleOff()
    {
        bool ready = MyAdvertisement.instance.IsReady();

        if (!ready || RemoteConfigController.GetInstance()._DiscountPrice == 0)
        {
            weaponUnlock = Database.instance.WeaponUnlock;
            OpenShop();
            return;
        }

        if (losePanel.activeInHierarchy)
        {
            losePanel.SetActive(false);
        }

        if (startPanel.activeInHierarchy)
        {
            startPanel.SetActive(false);
        }

        weaponUnlock  = Database.instance.WeaponUnlock;
        weaponSellOff = Database.instance.WeaponSellOff;

        bool isBuy      = false;
        bool isSaleOff  = false;
        bool isLeft     = false;

        // When every weapon from 1 on is unlocked or already discounted, none is left to offer and
        // the shop opens directly.
        for (int i = 1; i < booth[characterSelect].equipment.attribute.Length; i++)
        {
            if (Array.IndexOf(weaponUnlock, i) < 0 && Array.IndexOf(weaponSellOff, i) < 0)
            {
                isLeft = true;
            }
        }

        // This check guarantees the random loop below has at least one candidate. Without it, the
        // loop could never end.
        if (!isLeft)
        {
            OpenShop();
            return;
        }
        
        while(true)
        {
            isBuy     = false;
            isSaleOff = false;
            // Random.Range with ints excludes the upper bound, so the pick lies between 1 and the
            // last weapon index.
            randomSellOff = Random.Range(1, booth[characterSelect].equipment.attribute.Length);

            for (int i = 0; i < weaponUnlock.Length; i++)
            {
                if (weaponUnlock[i] == randomSellOff)
                {
                    isBuy = true;
                    break;
                }
            }

            for(int i = 0; i < weaponSellOff.Length;i++)
            {
                if (weaponSellOff[i] == randomSellOff)
                {
                    isSaleOff = true;
                    break;
                }
            }

            if(!isBuy && !isSaleOff)
            {
                break;
            }
        }

        int price     = booth[characterSelect].equipment.attribute[randomSellOff].price;
        int saleOff   = RemoteConfigController.GetInstance()._DiscountPrice;
        int discounts = price / 100 * saleOff;
        price        -= discounts;

        oldPrice.text = "Old price: " + booth[characterSelect].equipment.attribute[randomSellOff].price.ToString();
        discount.text = "Discount: "  + RemoteConfigController.GetInstance()._DiscountPrice.ToString() + "%";
        newPrice.text = "New price: " + price.ToString();

        gloveSellOff.gameObject.SetActive(false);
        swordSellOff.gameObject.SetActive(false);
        bladeSellOff.gameObject.SetActive(false);
        spearSellOff.gameObject.SetActive(false);

        // Each character has its own sale image. All four are hidden first so that only the
        // current character's image shows.
        switch (characterSelect)
        {
            case 0: // kung fu
                gloveSellOff.sprite = booth[characterSelect].equipment.attribute[randomSellOff].weaponGraphic;
                gloveSellOff.gameObject.SetActive(true);
                break;
            case 1: // blade
                swordSellOff.sprite = booth[characterSelect].equipment.attribute[randomSellOff].weaponGraphic;
                swordSellOff.gameObject.SetActive(true);
                break;
            case 2: // dual blade
                bladeSellOff.sprite = booth[characterSelect].equipment.attribute[randomSellOff].weaponGraphic;
                bladeSellOff.gameObject.SetActive(true);
                break;
            case 3: // spear
                spearSellOff.sprite = booth[characterSelect].equipment.attribute[randomSellOff].weaponGraphic;
                spearSellOff.gameObject.SetActive(true);
                break;
        }

        saleOffPopup.SetActive(true);
    }

    /// <summary>
    /// Cancelling the offer still opens the shop, and the offered weapon is logged by character
    /// prefix and index.
    /// </summary>
    public void CloseSaleOff()
    {
        saleOffPopup.SetActive(false);
        OpenShop();

        string weaponName = string.Empty;

        switch (characterSelect)
        {
            case 0:
                weaponName = "Glove";
                break;
            case 1:
                weaponName = "Sword";
                break;
            case 2:
                weaponName = "Blade";
                break;
            case 3:
                weaponName = "Spear";
                break;
        }

        weaponName += randomSellOff.ToString();
        tracking.GA_DiscountTracking(weaponName, "Cancel");
    }

    public void ApplySaleOff()
    {
        if (MyAdvertisement.instance.IsReady())
        {
            // SaleOffDone runs on a completed ad. A skipped ad calls CloseSaleOff, which opens the
            // shop without a discount.
            MyAdvertisement.instance.ShowReward(SaleOffDone, CloseSaleOff);

            string weaponName = string.Empty;

            switch (characterSelect)
            {
                case 0:
                    weaponName = "Glove";
                    break;
                case 1:
                    weaponName = "Sword";
                    break;
                case 2:
                    weaponName = "Blade";
                    break;
                case 3:
                    weaponName = "Spear";
                    break;
            }

            weaponName += randomSellOff.ToString();
            tracking.GA_DiscountTracking(weaponName, "OK");
        }
    }

    /// <summary>
    /// Adds the offered weapon to the discounted list and saves it. From then on WeaponPreview
    /// shows that weapon at the reduced price.
    /// </summary>
    private void SaleOffDone()
    {
        List<int> saveSaleOff = new List<int>(weaponSellOff);
        saveSaleOff.Add(randomSellOff);
        weaponSellOff = saveSaleOff.ToArray();
        Database.instance.WeaponSellOff = weaponSellOff;

        saleOffPopup.SetActive(false);
        OpenShop();

        tracking.FB_RewardAdsTracking("Discount");
    }

    /// <summary>
    /// Only the first tap is accepted. The tapped number of stars animate, so value must not exceed
    /// starRatingAnimator's length. Five stars opens the store page after a second, and fewer stars
    /// just closes the popup.
    /// </summary>
    public void Rating(int value)
    {
        if (isRated)
        {
            return;
        }

        isRated = true;

        for(int i = 0; i < value; i++)
        {
            starRatingAnimator[i].Play("Rating Star");
        }

        if(value == 5)
        {
            Invoke("OpenRatingUrl", 1.0f);
        }
        else
        {
            Invoke("CloseRating", 1.0f);
        }
    }
    
    public void CloseRating()
    {
        // The popup closes once, by Later or a second after a star tap, whichever comes first.
        if (!ratingPopup.activeSelf)
        {
            return;
        }

        ratingPopup.SetActive(false);
        booth[characterSelect].player.Revive();

        StartCoroutine(OpenResultBoard());
    }

    /// <summary>
    /// CloseRating runs first so the result board opens even while the store page is showing.
    /// </summary>
    private void OpenRatingUrl()
    {
        CloseRating();
        Application.OpenURL("market://details?id=com.example.stickman.fight.shadow.zombie");
    }

    #region Shop Panel!
    /// <summary>
    /// Moves the camera off the player and parks the player at the gathering point. Its position is
    /// saved for CloseShop. Rebuilding the booth through ChangeShopCharacter also loads the unlock
    /// lists that CloseShop and BuyWeapon read.
    /// </summary>
    private void OpenShop()
    {
        camera360.Target = null;
        savePosition = booth[characterSelect].player.transform.position;
        booth[characterSelect].player.transform.position = gatheringPoint.position;

        if (startPanel.activeInHierarchy)
        {
            startPanel.SetActive(false);
        }

        if (gamePanel.activeInHierarchy)
        {
            gamePanel.SetActive(false);
        }

        if (losePanel.activeInHierarchy)
        {
            losePanel.SetActive(false);
        }

        totalBlood.text = Database.instance.Blood.ToString();
        shopPanel.SetActive(true);
        ShowHighlight(characterSelect);
        ChangeShopCharacter(characterSelect);
    }

    /// <summary>
    /// A previewed weapon that is still locked is not kept. The player goes back to the last weapon
    /// that was saved as selected.
    /// </summary>
    public void CloseShop()
    {
        booth[characterSelect].player.transform.position = savePosition;
        camera360.Target = booth[characterSelect].player.transform;
        bool isBuy = false;

        for (int i = 0; i < weaponUnlock.Length; i++)
        {
            if (weaponUnlock[i] == weaponSelecting)
            {
                isBuy = true;
            }
        }

        if (isBuy)
        {
            Database.instance.WeaponSelect = weaponSelecting;
            weaponSelected = weaponSelecting;
        }

        booth[characterSelect].player.Initialize(weaponSelected);
        shopPanel.SetActive(false);
        startPanel.SetActive(true);

        Audio.instance.Play("Slash Click");
    }

    /// <summary>
    /// Nothing happens when the balance is short. A purchase adds the weapon to the unlocked list,
    /// saves the new list and balance, and hides the buy button so it cannot be bought twice.
    /// </summary>
    public void BuyWeapon()
    {
        int currentBlood = Database.instance.Blood;
        // The balance check and deduction use the price the shop shows, discounted or not.
        int price = int.Parse(priceText.text);

        if (currentBlood < price)
        {
            return;
        }

        List<int> saveWeapon = new List<int>(weaponUnlock);
        saveWeapon.Add(weaponSelecting);
        weaponUnlock = saveWeapon.ToArray();
        Database.instance.WeaponUnlock = weaponUnlock;

        Database.instance.Blood = currentBlood - price;
        totalBlood.text = Database.instance.Blood.ToString();
        buyButton.SetActive(false);

        string weaponName = string.Empty;

        switch (characterSelect)
        {
            case 0:
                weaponName = "Glove";
                break;
            case 1:
                weaponName = "Sword";
                break;
            case 2:
                weaponName = "Blade";
                break;
            case 3:
                weaponName = "Spear";
                break;
        }

        weaponName += weaponSelecting.ToString();
        tracking.GA_ShoppingTracking(weaponName);
        tracking.FB_ShoppingTracking(weaponName);
    }
    #endregion

    /// <summary>
    /// Switches the time scale between 0 and 1. The blur, HUD and pause panel follow the new value,
    /// so pausing and resuming share this one button handler.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = Time.timeScale == 0 ? 1 : 0;
        blur.enabled = Time.timeScale == 0;
        gamePanel.SetActive(Time.timeScale == 1);
        pausePanel.SetActive(Time.timeScale == 0);

        Audio.instance.Play("Slash Click");
    }

    public void WeaponSkillCooldown(float value)
    {
        weaponSkillCooldown.fillAmount = value;
    }

    public void UniqueSkillCooldown(float value)
    {
        uniqueSkillCooldown.fillAmount = value;
    }

    public void UpdateUniqueSkillIcon(Sprite sprite)
    {
        uniqueSkillIcon.sprite = sprite;
    }

    /// <summary>
    /// Sets the health bar to the current fraction of maximum health and restarts the blood overlay
    /// from its first frame on every update.
    /// </summary>
    public void UpdateHealthBar(int maxHealth, int currentHealth)
    {
        healthFillBar.fillAmount = (float)currentHealth / maxHealth;
        bloodScreenAnimator.Play("Blood Screen", 0, 0);
    }

    /// <summary>
    /// Other objects read GetSlowDown and SlowDownEffective while this runs. WaitForSeconds uses
    /// scaled time, so a pause lengthens the effect. When the time is up, both values return to off
    /// and zero.
    /// </summary>
    IEnumerator GlobleSlowCountDown(int effective, float time)
    {
        slowDown = true;
        slowDownEffective = effective;
        frozenScreenAnimator.Play("Frozen Fade In");

        yield return new WaitForSeconds(time);
        frozenScreenAnimator.Play("Frozen Fade Out");

        slowDownEffective = 0;
        slowDown = false;
    }

    public void GlobleSlowDown(int effective, float time)
    {
        StartCoroutine(GlobleSlowCountDown(effective, time));
    }
}
