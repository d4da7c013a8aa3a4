/*
 * Drives one entry of the bank menu: a coin or diamond pack bought by in-app purchase, or a free
 * coin or diamond item. InitScript binds the item to a BankItemID, fills its price and reward
 * labels and wires taps to a callback. It also starts a once-a-second refresh for the two free
 * items, which shows the video countdown. AddBonusAmount and RemoveBonusAmount switch a paid pack
 * between plain and promotion layouts. The hot-icon methods attach an icon and pulse it while the
 * HUD menu is open.
 */
using UnityEngine;
using System.Collections;

public class BankMenuItemScript : MonoBehaviour
{
    /// <summary>
    /// Callback type raised on tap, receiving the BankItemID of the tapped entry.
    /// </summary>
    public delegate void BankMenuItemClickedDelegate(BankItemID iBankItemID);

    /// <summary>
    /// Size of the promoted total text; the struck-out original reward shrinks to
    /// CROSSOUT_REWARD_CHAR_SIZE beside it.
    /// </summary>
    private const float REGULAR_REWARD_CHAR_SIZE = 0.11f;
    private const float CROSSOUT_REWARD_CHAR_SIZE = 0.076f;

    public SpriteText itemPrice;
    public SpriteText itemReward;
    public UIButton clickArea;

    /// <summary>
    /// Created at runtime by AddBonusAmount and AddHotIcon, not assigned in the scene.
    /// </summary>
    private SpriteText bonusItemReward = null;
    private tk2dSprite crossoutLine = null;
    private GameObject hotIcon = null;

    public BankItemID bankItemID = BankItemID.None;
    public BankMenuItemClickedDelegate bankMenuItemClickedDelegate = null;
    
    /// <summary>
    /// Local offsets under this item: the promoted total sits 0.055 above the regular reward
    /// position.
    /// </summary>
    private Vector3 BONUS_REWARD_POS = new Vector3(0.0628f, 0.086f, -0.05f);
    private Vector3 REGULAR_REWARD_POS = new Vector3(0.0628f, 0.031f, -0.05f);

    private Vector3 HOT_ICON_POS = new Vector3(-0.19f, -0.08f, -0.05f);

    private Color COLOR_RED = new Color(1, 0, 0, 1);

    /// <summary>
    /// Expected to be called once after the item is spawned; later refreshes go through UpdatePrice
    /// and the timer methods.
    /// </summary>
    public void InitScript(BankItemID iBankItemID, BankMenuItemClickedDelegate iBankMenuItemClickedDelegate)
    {
        this.bankItemID = iBankItemID;
        
        // Placeholder showing the id name; UpdatePrice replaces it for every paid and free id, so
        // only other ids such as None keep it.
        this.itemPrice.Text = " " + iBankItemID;
        UpdatePrice();

        // Paid packs get the regular reward layout; the free items keep whatever size and position
        // the reward label already has.
        if (iBankItemID != BankItemID.FreeCoin && iBankItemID != BankItemID.FreeDiamond)
        {
            itemReward.SetCharacterSize(0.1f);
            itemReward.transform.localPosition = REGULAR_REWARD_POS;
        } 

        // The tap handler only forwards to bankMenuItemClickedDelegate, so both must be hooked up
        // for a tap to reach the caller.
        this.clickArea.AddInputDelegate(BankMenuItemHandler);
        this.bankMenuItemClickedDelegate += iBankMenuItemClickedDelegate;
        
        // The free items refresh their label every second, starting one second from now, so their
        // countdown text stays current.
        if (iBankItemID == BankItemID.FreeCoin)
        {
            this.InvokeRepeating("RefreshFreeCoinTimer", 1.0f, 1.0f);
        } 
        else if (iBankItemID == BankItemID.FreeDiamond)
        {
            this.InvokeRepeating("RefreshFreeDiamondTimer", 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Paid packs take price and reward from the IAP handler, which gives a formatted price string.
    /// Free items switch to the HUD store font and show a localized Free or Offer label. Any other
    /// id leaves both labels unchanged.
    /// </summary>
    public void UpdatePrice()
    {
        if (this.bankItemID == BankItemID.Coins1 ||
            this.bankItemID == BankItemID.Coins2 ||
            this.bankItemID == BankItemID.Coins3 ||
            this.bankItemID == BankItemID.Coins4 ||
            this.bankItemID == BankItemID.Coins5 ||
            this.bankItemID == BankItemID.Coins6 ||
            this.bankItemID == BankItemID.Diamonds1 ||
            this.bankItemID == BankItemID.Diamonds2 ||
            this.bankItemID == BankItemID.Diamonds3 ||
            this.bankItemID == BankItemID.Diamonds4 ||
            this.bankItemID == BankItemID.Diamonds5 ||
            this.bankItemID == BankItemID.Diamonds6)
        {
            IAPItem iapItem = GameModel.instance.iAPHandler.ConvertBankMenuItemToIAPItem(this.bankItemID);
            this.itemPrice.Text = GameModel.instance.iAPHandler.GetIAPFormattedPrice(iapItem);
            this.itemReward.Text = GameModel.instance.iAPHandler.GetIAPRewardAmount(iapItem).ToString();
        }
        else if (this.bankItemID == BankItemID.FreeCoin)
        {
            GameModel.instance.fontModel.SetHUDStoreIconFont(itemPrice);
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Free);
        }
        else if(this.bankItemID == BankItemID.FreeDiamond)
        {
            GameModel.instance.fontModel.SetHUDStoreIconFont(itemPrice);
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Offer);
        }
    } 

    /// <summary>
    /// If a diamond video can be watched, the label is just Offer. Otherwise it has a second line
    /// with the Next label, a space and the ads handler's remaining-time string.
    /// </summary>
    private void RefreshFreeDiamondTimer()
    { 
        AdsHandler adsHandler = GameModel.instance.adsHandler; 
        
        if (adsHandler.CanWatchDiamondVideo())
        {
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Offer);
        }
        else
        {
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Offer) + "\n" +
                                    Localization.GetLocalizedString(Language.HUD_Next) + " " +
                                    adsHandler.GetDiamondVideoTimeLeftString();
        }
    }

    /// <summary>
    /// Same pattern as the diamond timer, using the Free label and the coin video availability and
    /// time.
    /// </summary>
    private void RefreshFreeCoinTimer()
    {
        AdsHandler adsHandler = GameModel.instance.adsHandler;
        
        if (adsHandler.CanWatchCoinVideo())
        {
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Free);
        }
        else
        {
            this.itemPrice.Text = Localization.GetLocalizedString(Language.HUD_Free) + "\n" +
                                    Localization.GetLocalizedString(Language.HUD_Next) + " " +
                                    adsHandler.GetCoinVideoTimeLeftString();
        }
    }

    /// <summary>
    /// Restores the plain layout of a paid pack; free items are left alone.
    /// </summary>
    public void RemoveBonusAmount()
    {
        if(this.bankItemID == BankItemID.Coins1 ||
            this.bankItemID == BankItemID.Coins2 ||
            this.bankItemID == BankItemID.Coins3 ||
            this.bankItemID == BankItemID.Coins4 ||
            this.bankItemID == BankItemID.Coins5 ||
            this.bankItemID == BankItemID.Coins6 ||
            this.bankItemID == BankItemID.Diamonds1 ||
            this.bankItemID == BankItemID.Diamonds2 ||
            this.bankItemID == BankItemID.Diamonds3 ||
            this.bankItemID == BankItemID.Diamonds4 ||
            this.bankItemID == BankItemID.Diamonds5 ||
            this.bankItemID == BankItemID.Diamonds6)
        {
            // The bonus text and crossout line are created together in AddBonusAmount, so checking
            // the bonus text covers both.
            if (bonusItemReward != null)
            {
                GameObject.Destroy(bonusItemReward.gameObject);
                GameObject.Destroy(crossoutLine.gameObject);
            } 

            // Same position and size InitScript gives paid packs, undoing the shift and shrink
            // made by AddBonusAmount.
            itemReward.transform.localPosition = REGULAR_REWARD_POS;
            itemReward.SetCharacterSize(0.1f);
        } 
    }

    /// <summary>
    /// Shows a promotion on a paid pack: the promoted total is shown above, and the original reward
    /// is shrunk, moved down and struck through.
    /// </summary>
    public void AddBonusAmount()
    {
        if(this.bankItemID == BankItemID.Coins1 ||
            this.bankItemID == BankItemID.Coins2 ||
            this.bankItemID == BankItemID.Coins3 ||
            this.bankItemID == BankItemID.Coins4 ||
            this.bankItemID == BankItemID.Coins5 ||
            this.bankItemID == BankItemID.Coins6 ||
            this.bankItemID == BankItemID.Diamonds1 ||
            this.bankItemID == BankItemID.Diamonds2 ||
            this.bankItemID == BankItemID.Diamonds3 ||
            this.bankItemID == BankItemID.Diamonds4 ||
            this.bankItemID == BankItemID.Diamonds5 ||
            this.bankItemID == BankItemID.Diamonds6)
        {
            // Both prefabs come from Resources, the bonus text picked by currency. If either fails
            // to load, the layout stays unchanged.
            GameObject crossoutLinePrefab = Resources.Load("HUD/CrossoutLinePrefab") as GameObject;
            GameObject iapBonusRewardPrefab = null;
            if (bankItemID == BankItemID.Diamonds1 ||
                bankItemID == BankItemID.Diamonds2 ||
                bankItemID == BankItemID.Diamonds3 ||
                bankItemID == BankItemID.Diamonds4 ||
                bankItemID == BankItemID.Diamonds5 ||
                bankItemID == BankItemID.Diamonds6)
            {
                iapBonusRewardPrefab = Resources.Load("HUD/IapBonusRewardDiamondTextPrefab") as GameObject;
            }
            else
            {
                iapBonusRewardPrefab = Resources.Load("HUD/IapBonusRewardCoinTextPrefab") as GameObject;
            }

            if (iapBonusRewardPrefab != null && crossoutLinePrefab != null)
            {
                this.bonusItemReward = (GameObject.Instantiate(iapBonusRewardPrefab) as GameObject).GetComponent<SpriteText>();
                if (this.bonusItemReward != null)
                {
                    IAPItem iapItem = GameModel.instance.iAPHandler.ConvertBankMenuItemToIAPItem(this.bankItemID);
                    float baseRewardAmount = GameModel.instance.iAPHandler.GetIAPRewardAmount(iapItem);
                    float promotionMultiplier = GameModel.instance.iAPHandler.GetIAPPromotionMultiplier();
                    // The cast truncates toward zero: a base of 100 with multiplier 1.5 gives 150,
                    // and 99 with 1.5 gives 148.5, shown as 148.
                    int totalRewardAmount = (int)(baseRewardAmount * promotionMultiplier);
                    this.bonusItemReward.Text = totalRewardAmount.ToString();
                    
                    this.bonusItemReward.SetCharacterSize(REGULAR_REWARD_CHAR_SIZE);
                    this.bonusItemReward.transform.parent = this.transform;
                    this.bonusItemReward.transform.localPosition = BONUS_REWARD_POS;

                    // Original reward drops 0.04 below its regular y (0.031 to -0.009), making
                    // room for the bonus text above it.
                    this.itemReward.transform.localPosition = new Vector3(REGULAR_REWARD_POS.x, REGULAR_REWARD_POS.y - 0.04f, REGULAR_REWARD_POS.z);
                    this.itemReward.SetCharacterSize(CROSSOUT_REWARD_CHAR_SIZE);

                    // The line is parented to this item so it moves with it. It is placed at the
                    // reward's new y, with a z of -0.0577 against the text's -0.05, putting it
                    // slightly closer to the camera.
                    this.crossoutLine = (GameObject.Instantiate(crossoutLinePrefab) as GameObject).GetComponent<tk2dSprite>();
                    this.crossoutLine.transform.parent = this.transform;
                    this.crossoutLine.transform.localPosition = new Vector3(REGULAR_REWARD_POS.x, REGULAR_REWARD_POS.y - 0.04f, -0.0577f);
                    // Width follows the reward text. TotalWidth is read after the size was cut to
                    // 0.076, so the line matches the shrunk text.
                    this.crossoutLine.transform.localScale = new Vector3(this.itemReward.TotalWidth * 150, 1, 1);
                }
            }
        }
    }
    
    /// <summary>
    /// Reparents the given icon onto this item at HOT_ICON_POS; a null icon is ignored and any
    /// earlier one is kept.
    /// </summary>
    public void AddHotIcon(GameObject iHotIcon)
    {
        if (iHotIcon != null)
        {
            this.hotIcon = iHotIcon;
            this.hotIcon.transform.parent = this.transform;
            this.hotIcon.transform.localPosition = this.HOT_ICON_POS;
        }
    }
    
    /// <summary>
    /// Stop-then-start by name keeps at most one pulse loop running.
    /// </summary>
    public void StartPulsateHotIcon()
    {
        this.StopCoroutine("PulsateHotIconHelper");
        this.StartCoroutine("PulsateHotIconHelper");
    }

    public void StopPulsateHotIcon()
    {
        this.StopCoroutine("PulsateHotIconHelper");
    }

    /// <summary>
    /// Each cycle runs three quick pulses: up to 1.1 over 0.25 s, down to 0.93 over 0.06 s, back to
    /// 1 over 0.01 s. A 0.4 s pause follows, about 1.36 s per cycle in all.
    /// </summary>
    private IEnumerator PulsateHotIconHelper()
    {
        Vector3 SCALE_UP = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
        Vector3 SCALE_ORIGINAL = new Vector3(1, 1, 1);

        float DUR_UP = 0.25f;
        float DUR_DOWN = 0.06f;
        float DUR_ORIGINAL = 0.01f;
        float WAIT_NEXT_OSCIL = 0.4f;

        int OSCIL = 3;

        // The menu check runs only between cycles, so a cycle already under way finishes after the
        // menu closes.
        while (HUD.IsMenuOpen())
        {
            if (this.hotIcon != null)
            {
                for (int i = 0; i < OSCIL; i++)
                {
                    GHTool.ScaleTo(this.hotIcon, SCALE_UP, DUR_UP);
                    yield return new WaitForSeconds(DUR_UP);

                    GHTool.ScaleTo(this.hotIcon, SCALE_DOWN, DUR_DOWN);
                    yield return new WaitForSeconds(DUR_DOWN);

                    GHTool.ScaleTo(this.hotIcon, SCALE_ORIGINAL, DUR_ORIGINAL);
                    yield return new WaitForSeconds(DUR_ORIGINAL);
                }

                yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
            }
            else
            {
                // With no icon yet, waits one frame and checks again, so an icon added later
                // starts pulsing on its own.
                yield return null;
            }
        }
    }

    private void BankMenuItemHandler(ref POINTER_INFO ptr)
    {
        GameObject obj = ptr.targetObj.gameObject;

        // Only taps trigger the callback; other pointer events are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (this.bankMenuItemClickedDelegate != null)
            {
                this.bankMenuItemClickedDelegate(this.bankItemID);
            }
        }
    }
}
