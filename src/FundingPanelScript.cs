/*
 * A Unity panel that offers two in-app purchase packages ("cheapest" and "value"), optional free
 * coin or diamond ad buttons, and a sliding bonus promotion. Start parks the promotion panel off
 * screen, applies fonts and runs initPanel. initPanel slides the whole panel down and only then
 * registers the button input handlers. Callers fill the texts and icons through the public Set
 * methods and ShowAds, and subscribe to the public delegates. Each tap handler reacts only to TAP,
 * calls its delegate if one is set, and destroys the panel. When the IAP handler reports a bonus
 * to reward, AddIAPPromoPanel slides the promotion in, adds "+bonus" texts and starts a countdown.
 */
using UnityEngine;
using System;
using System.Collections;

public class FundingPanelScript : MonoBehaviour
{
    // Internal vars ------------------------------------------------------------
    private const float PROMO_MOVE_DUR = 0.2f;
    /// <summary>
    /// Local offset given to each bonus text after it is parented under a reward label in
    /// AddIAPPromoPanel.
    /// </summary>
    private Vector3 BONUS_REWARD_POS = new Vector3(0.431f, -0.059f, -0.1f);
    private Vector3 IAP_PROMO_IN_POS = new Vector3(1.2f, -0.156f, 0.0f);
    /// <summary>
    /// Parked position for the promotion panel; Awake may replace it before Start applies it.
    /// </summary>
    private Vector3 IAP_PROMO_OUT_POS = new Vector3(1.2f, 1.91f, 0.0f);
    public string iAPConvertNote = string.Empty;

    // Delegates ----------------------------------------------------------------
    public delegate void BackgroundCloseButtonDelegate(FundingPanelScript iPanelScript);
    /// <summary>
    /// Every delegate receives the panel itself, so a subscriber can read it before the handler
    /// destroys it.
    /// </summary>
    public delegate void CheapestButtonDelegate(FundingPanelScript iPanelScript);
    public delegate void CloseButtonDelegate(FundingPanelScript iPanelScript);
    public delegate void FreeCoinButtonDelegate(FundingPanelScript iPanelScript);
    public delegate void FreeDiamondButtonDelegate(FundingPanelScript iPanelScript);
    public delegate void ValueButtonDelegate(FundingPanelScript iPanelScript);

    // UI objects ---------------------------------------------------------------
    public UIButton closeButton;
    public UIButton cheapestButton;
    public UIButton valueButton;
    public UIButton backgroundCloseButton;
    public UIButton freeCoinButton;
    public UIButton freeDiamondButton;

    public BuyButtonScript buyButton;

    public GameObject cheapestCoinIcon;
    public GameObject cheapestDiamondIcon;
    public SpriteText cheapestPrice;
    public SpriteText cheapestReward;
    public SpriteText cheapestBuyString;
    public SpriteText cheapestDescription;

    public GameObject valueCoinIcon;
    public GameObject valueDiamondIcon;
    public SpriteText valuePrice;
    public SpriteText valueReward;
    public SpriteText valueBuyString;
    public SpriteText valueDescription;

    public SpriteText title;
    public SpriteText description;
    public SpriteText freeCoinButtonDescription;
    public SpriteText freeDiamondButtonDescription;
    
    /// <summary>
    /// The two packages whose reward amounts AddIAPPromoPanel uses: valuePackage for the value
    /// label, cheapPackage for the cheapest label.
    /// </summary>
    public IAPItem cheapPackage;
    public IAPItem valuePackage;  
    public IAPConvertType iAPConvertType;

    // Internal vars  -----------------------------------------------------------
    private FontModel fontModel;

    // IAP Promotion -------------------
    public UIButton iapPromoButton;
    public SpriteText iapPromoTitle;
    public SpriteText iapPromoDescription;
    public SpriteText iapPromoTimer;
    public GameObject iAPPromoPanel;
    
    // Delegates ------------------------------------------------------------
    public CloseButtonDelegate closeButtonDelegate;
    public BackgroundCloseButtonDelegate backgroundCloseButtonDelegate;
    public CheapestButtonDelegate cheapestButtonDelegate;
    public ValueButtonDelegate valueButtonDelegate;
    public FreeCoinButtonDelegate freeCoinButtonDelegate;
    public FreeDiamondButtonDelegate freeDiamondButtonDelegate;

    // Overriden methods---------------------------------------------------------
    void Awake()
    {
        // Awake runs before Start, so on the iPad HUD the higher parked position is the one Start
        // assigns.
        if (GameModel.IsHudIPad())
            IAP_PROMO_OUT_POS = new Vector3(1.2f, 2.1f, 0.0f);
    }

    // Use this for initialization
    private void Start()
    {
        // Starts hidden; AddIAPPromoPanel is the only shown code that moves it in.
        iAPPromoPanel.transform.localPosition = IAP_PROMO_OUT_POS;
        SetFont();
        StartCoroutine(initPanel());
    }

    // Methods ------------------------------------------------------------------
    protected IEnumerator initPanel()
    {
        // Jumps up 2 world units and then moves back down 2 over 0.5 s, so the panel ends where it
        // was placed; the wait below matches that duration.
        transform.position += new Vector3(0, 2, 0);

        GHTool.MoveBy(gameObject, new Vector3(0, -2, 0), 0.5f);

        yield return new WaitForSeconds(0.5f);

        // Each reference is null-checked because a panel may be built without some of these
        // buttons; a missing one is simply not wired.
        if (buyButton != null)
        {
            buyButton.startAnimation();
        }

        if (backgroundCloseButton != null)
        {
            backgroundCloseButton.AddInputDelegate(BackgroundCloseButtonHandler);
        }

        if (closeButton != null)
        {
            closeButton.AddInputDelegate(CloseButtonHandler);
        }

        if (cheapestButton != null)
        {
            cheapestButton.AddInputDelegate(CheapestButtonHandler);
        }

        if (valueButton != null)
        {
            valueButton.AddInputDelegate(ValueButtonHandler);
        }

        if (iapPromoButton != null)
        {
            iapPromoButton.AddInputDelegate(IapPromoButtonHandler);
        }

        if (freeCoinButton != null)
        {
            freeCoinButton.AddInputDelegate(FreeCoinButtonHandler);
        }

        if (freeDiamondButton != null)
        {
            freeDiamondButton.AddInputDelegate(FreeDiamondButtonHandler);
        }

        // Runs once per panel opening, after every handler is registered. The bonus check comes
        // after it, and a positive result plays a sound and opens the promotion.
        GameModel.instance.iAPHandler.StartFirstTimeIAPPromotion();
        if (GameModel.instance.iAPHandler.NeedToRewardBonusIAP())
        {
            GHTool.PlaySound(Sound.soundImpact16);
            AddIAPPromoPanel();
        }

        yield return null;
    }

    private void SetFont()
    {
        // This local hides the fontModel field, which only SetIcon assigns.
        FontModel fontModel = GameModel.instance.fontModel;

        fontModel.SetAlertPanelTitleFont(title);
        fontModel.SetAlertPanelDescriptionFont(description);

        // Both buy strings share one button font; only the descriptions use separate cheapest and
        // value fonts.
        fontModel.SetFundingPanelBuyButtonFont(cheapestBuyString);
        fontModel.SetFundingPanelCheapestBuyDescriptionFont(cheapestDescription);

        fontModel.SetFundingPanelBuyButtonFont(valueBuyString);
        fontModel.SetFundingPanelValueBuyDescriptionFont(valueDescription);

        fontModel.SetAlertPanelTitleFont(iapPromoTitle);
        fontModel.SetAlertPanelDescriptionFont(iapPromoDescription);
    }

    // Event Handlers -----------------------------------------------------------
    private void CloseButtonHandler(ref POINTER_INFO ptr)
    {
        // Other pointer events, such as press or drag, fall through with no effect.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The delegate runs before Destroy, and Unity destroys the object only at the end of
            // the frame, so the subscriber still sees a whole panel.
            if (closeButtonDelegate != null)
            {
                closeButtonDelegate(this);
            }

            // This close button plays a click after the delegate; the background close below plays
            // no sound.
            GHTool.PlaySound(Sound.soundButtonClick);

            Destroy(gameObject);
        }
    }

    private void BackgroundCloseButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (backgroundCloseButtonDelegate != null)
            {
                backgroundCloseButtonDelegate(this);
            }

            // A tap on the background closes the panel just like the close button, but only the
            // background delegate is called.
            Destroy(gameObject);
        }
    }

    private void CheapestButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Purchase handlers play the click first, then call the delegate, then destroy the
            // panel.
            GHTool.PlaySound(Sound.soundButtonClick);

            if (cheapestButtonDelegate != null)
            {
                cheapestButtonDelegate(this);
            }

            Destroy(gameObject);
        }
    }

    private void ValueButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GHTool.PlaySound(Sound.soundButtonClick);

            if (valueButtonDelegate != null)
            {
                valueButtonDelegate(this);
            }

            Destroy(gameObject);
        }
    }

    private void FreeCoinButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GHTool.PlaySound(Sound.soundButtonClick);

            if (freeCoinButtonDelegate != null)
            {
                freeCoinButtonDelegate(this);
            }

            // After the subscriber runs, the ads handler is always told about the free coin tap,
            // even if no delegate is set.
            GameModel.instance.adsHandler.FreeCoinButtonAction();

            Destroy(gameObject);
        }
    }

    private void FreeDiamondButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GHTool.PlaySound(Sound.soundButtonClick);

            if (freeDiamondButtonDelegate != null)
            {
                freeDiamondButtonDelegate(this);
            }

            // Same order as the free coin handler, using the diamond action.
            GameModel.instance.adsHandler.FreeDiamondButtonAction();
            
            Destroy(gameObject);
        }
    }

    public void SetTitle(string iString, bool iUpdatePosition)
    {
        title.text = iString;
    }

    public void SetDescription(string iDescription, bool iUpdatePosition)
    {
        description.text = iDescription;
    }

    /// <summary>
    /// One text goes to both buy strings, so the two packages always show the same buy label.
    /// </summary>
    public void SetBuy(string iText)
    {
        cheapestBuyString.text = iText;
        valueBuyString.text = iText;
    }

    public void ShowAds(string iconType)
    {
        // Needs a child named "CheapDeal"; it is pushed 2 units back along z every call. An
        // iconType other than "coin" or "diamond", or a missing button, moves only this child.
        transform.Find("CheapDeal").localPosition += new Vector3(0f, 0f, 2f);

        if (iconType == "coin" && freeCoinButton != null)
        {
            // Brings the free button's parent 2 units forward along z, the opposite of the
            // CheapDeal shift, and fills its localized label.
            freeCoinButton.gameObject.transform.parent.localPosition += new Vector3(0f, 0f, -2f);
            GameModel.instance.fontModel.SetHUDStoreIconFont(freeCoinButtonDescription);
            freeCoinButtonDescription.Text = Localization.GetLocalizedString(12);
        }
        else if (iconType == "diamond" && freeDiamondButton != null)
        {
            freeDiamondButton.gameObject.transform.parent.localPosition += new Vector3(0f, 0f, -2f);
            GameModel.instance.fontModel.SetHUDStoreIconFont(freeDiamondButtonDescription);
            freeDiamondButtonDescription.Text = Localization.GetLocalizedString(13);
        }

    }

    public void SetIcon(string iconType)
    {
        fontModel = GameModel.instance.fontModel;

        // Only "coin" picks the coin art; any other value, including null, takes the diamond
        // branch.
        if (iconType == "coin")
        {
            if (cheapestCoinIcon != null)
            {
                // Each call nudges the icon another 0.02 toward −z, so repeated calls add up.
                cheapestCoinIcon.transform.localPosition += new Vector3(0f, 0f, -0.02f);
            }
            if (valueCoinIcon != null)
            {
                valueCoinIcon.transform.localPosition += new Vector3(0f, 0f, -0.02f);
            }

            if (cheapestReward != null)
            {
                // Reward labels get the coin or diamond font matching the icon; null labels are
                // skipped.
                cheapestReward.SetFont(fontModel.coinFatFont, fontModel.coinFatMaterial);
            }

            if (valueReward != null)
            {
                valueReward.SetFont(fontModel.coinFatFont, fontModel.coinFatMaterial);
            }
        }
        else
        {

            if (cheapestDiamondIcon != null)
            {
                cheapestDiamondIcon.transform.localPosition += new Vector3(0f, 0f, -0.02f);
            }
            if (valueDiamondIcon != null)
            {
                valueDiamondIcon.transform.localPosition += new Vector3(0f, 0f, -0.02f);
            }

            if (cheapestReward != null)
            {
                cheapestReward.SetFont(fontModel.diamondFatFont, fontModel.diamondFatMaterial);
            }

            if (valueReward != null)
            {
                valueReward.SetFont(fontModel.diamondFatFont, fontModel.diamondFatMaterial);
            }

        }

    }

    public void SetCheapestDescription(string iText)
    {
        cheapestDescription.text = iText;
    }

    public void SetCheapestPrice(string iText)
    {
        cheapestPrice.text = iText;
    }

    public void SetCheapestReward(string iText)
    {
        cheapestReward.text = iText;
    }

    public void SetValueDescription(string iText)
    {
        valueDescription.text = iText;
    }

    public void SetValuePrice(string iText)
    {
        valuePrice.text = iText;
    }

    public void SetValueReward(string iText)
    {
        valueReward.text = iText;
    }

    // IAP Promotion methods -----------------
    public void AddIAPPromoPanel()
    {
        // Slides in over 0.2 s. The title uses the server percentage times 100, so 0.25 shows "25%
        // " before the localized word.
        GHTool.MoveTo(iAPPromoPanel, IAP_PROMO_IN_POS, PROMO_MOVE_DUR);

        // Set info
        iapPromoTitle.Text = (GameModel.instance.serverVars.iapPromotionPercentage * 100f) + "% " + Localization.GetLocalizedString(112);
        iapPromoDescription.Text = Localization.GetLocalizedString(122) + "!\n" + Localization.GetLocalizedString(116);
        // Unity stops this coroutine when the panel's GameObject is destroyed.
        StartCoroutine(StartTimer());

        // Two passes: i == 0 decorates the value reward label, i == 1 the cheapest one.
        for (int i = 0; i < 2; i++)
        {
            GameObject rewardParent = null;
            // This default is replaced in both passes; it only gives the variable a value.
            IAPItem item = IAPItem.Coins6;

            if (i == 0)
            {
                rewardParent = valueReward.gameObject;
                item = valuePackage;
            }
            else if (i == 1)
            {
                rewardParent = cheapestReward.gameObject;
                item = cheapPackage;
            }

            // Add additional reward text
            GameObject go = Resources.Load("MISC/IapBonusRewardTextPrefab") as GameObject;
            // The prefab is loaded again in each pass; if it cannot be loaded, that label gets no
            // bonus text.
            if (go != null)
            {
                SpriteText text = (Instantiate(go) as GameObject).GetComponent<SpriteText>();

                if (text != null)
                {
                    // Bonus = package reward × (multiplier − 1). A 1000 reward with a 1.5
                    // multiplier shows "+500".
                    text.Text = "+" + (GameModel.instance.iAPHandler.GetIAPRewardAmount(item) * (GameModel.instance.iAPHandler.GetIAPPromotionMultiplier() - 1f));
                    // Parenting to the reward label makes BONUS_REWARD_POS, set next, relative to
                    // that label.
                    text.transform.parent = rewardParent.transform;
                    text.transform.localPosition = BONUS_REWARD_POS;
                }
            }
        }
    }

    /// <summary>
    /// Loops until the panel is destroyed, rewriting the timer text from the handler's time left
    /// about once a second; it does not stop on its own when time runs out.
    /// </summary>
    IEnumerator StartTimer()
    {
        while (true)
        {
            TimeSpan timeLeft = GameModel.instance.iAPHandler.iapPromotionTimeLeft;

            iapPromoTimer.Text = GHTool.GetTimeSpanInString(timeLeft);

            yield return new WaitForSeconds(1.0f);
        }
    }

    private void IapPromoButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            GHTool.PlaySound(Sound.soundButtonClick);

            // Needs an active object named "HUD". The null check only covers that object lacking a
            // HUD component.
            HUD hud = GameObject.Find("HUD").GetComponent<HUD>();
            if (hud != null)
            {
                hud.OpenMenuToTab(HUDTab.Store);
            }

            // The panel is destroyed even when no HUD component was found to open the Store tab.
            Destroy(gameObject); 
        }
    }
}
