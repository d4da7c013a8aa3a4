/*
 * Static helpers the game scripts call directly. Every sound overload ends in the one that skips a
 * null clip and plays at a point, and the array forms first pick a random clip. Move, scale,
 * rotate and fade each go through Tween. Tween gives the object one shared GHTween and hands it a
 * getter, a setter and a function from the start value to the target. The panel builders
 * instantiate prefabs from Resources and fill them in, and the funding panel also reads prices and
 * rewards from the IAP handler.
 */
using UnityEngine;
using System;

/// <summary>
/// Shared helpers: sounds, tweens, sprite changes, panels and time-span strings.
/// </summary>
public class GHTool
{
	/// <summary>
	/// Without a position, the clip plays at the world origin at full volume.
	/// </summary>
	public static void PlaySound(AudioClip iClip)
	{
		PlaySound(iClip, Vector3.zero, 1f);
	}

	public static void PlaySound(AudioClip iClip, Vector3 iPos)
	{
		PlaySound(iClip, iPos, 1f);
	}

	public static void PlaySound(AudioClip iClip, Vector3 iPos, float iVolume)
	{
		// A null clip plays nothing, so unset clip fields can be passed straight in.
		if (iClip != null)
			AudioSource.PlayClipAtPoint(iClip, iPos, iVolume);
	}

	public static void PlaySound(AudioClip[] iClips, Vector3 iPos)
	{
		PlaySound(iClips, iPos, 1f);
	}

	public static void PlaySound(AudioClip[] iClips, Vector3 iPos, float iVolume)
	{
		// An empty array plays nothing; the int Random.Range excludes its maximum, so three clips
		// give index 0, 1 or 2.
		if (iClips.Length > 0)
			PlaySound(iClips[UnityEngine.Random.Range(0, iClips.Length)], iPos, iVolume);
	}

	// Tweens work in local space, as the star trails compare local positions.
	static void Move(GameObject iGO, Func<Vector3, Vector3> iTarget, float iTime, float iDelay, bool iSpring)
	{
		Transform t = iGO.transform;
		// The target is a function of the start value passed to it, which is how MoveBy adds its
		// offset to wherever the object starts.
		Tween(iGO).Play(() => t.localPosition, v => t.localPosition = v, iTarget, iTime, iDelay, iSpring);
	}

	static void Scale(GameObject iGO, Func<Vector3, Vector3> iTarget, float iTime)
	{
		Transform t = iGO.transform;
		Tween(iGO).Play(() => t.localScale, v => t.localScale = v, iTarget, iTime, 0, false);
	}

	static void Rotate(GameObject iGO, Func<Vector3, Vector3> iTarget, float iTime)
	{
		Transform t = iGO.transform;
		// Angles are handled as local Euler angles, so RotateBy of (0,0,20) from (0,0,350) aims at
		// (0,0,370).
		Tween(iGO).Play(() => t.localEulerAngles, v => t.localEulerAngles = v, iTarget, iTime, 0, false);
	}

	static GHTween Tween(GameObject iGO)
	{
		GHTween tween = iGO.GetComponent<GHTween>();
		// Reusing the object's GHTween keeps every tween started here on one component, the one
		// StopAnimation stops.
		return tween != null ? tween : iGO.AddComponent<GHTween>();
	}

	public static void MoveTo(GameObject iGO, Vector3 iPos, float iTime)
	{
		Move(iGO, from => iPos, iTime, 0, false);
	}

	public static void MoveTo(GameObject iGO, Vector3 iPos, float iTime, float iDelay, EZAnimation.EASING_TYPE iEasing)
	{
		// Only Spring changes anything; every other easing type moves like MoveTo, after the
		// delay.
		Move(iGO, from => iPos, iTime, iDelay, iEasing == EZAnimation.EASING_TYPE.Spring);
	}

	public static void MoveBy(GameObject iGO, Vector3 iAmount, float iTime)
	{
		Move(iGO, from => from + iAmount, iTime, 0, false);
	}

	public static void ScaleTo(GameObject iGO, Vector3 iScale, float iTime)
	{
		Scale(iGO, from => iScale, iTime);
	}

	public static void ScaleBy(GameObject iGO, Vector3 iScale, float iTime)
	{
		// Multiplies per axis, so (2,2,1) scaled by (0.5,1,1) ends at (1,2,1).
		Scale(iGO, from => new Vector3(from.x * iScale.x, from.y * iScale.y, from.z * iScale.z), iTime);
	}

	public static void RotateTo(GameObject iGO, Vector3 iAngles, float iTime)
	{
		Rotate(iGO, from => iAngles, iTime);
	}

	public static void RotateBy(GameObject iGO, Vector3 iAngles, float iTime)
	{
		Rotate(iGO, from => from + iAngles, iTime);
	}

	// Fades the sprite's alpha, kept in x of the tweened value.
	public static void FadeTo(GameObject iGO, float iAlpha, float iTime)
	{
		tk2dBaseSprite sprite = iGO.transform.GetComponentInChildren<tk2dBaseSprite>();
		// The colour channels are read back at each write, so only alpha is tweened and a colour
		// change made meanwhile stays.
		Tween(iGO).Play(() => new Vector3(sprite.color.a, 0, 0), v => sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, v.x), from => new Vector3(iAlpha, 0, 0), iTime, 0, false);
	}

	public static void StopAnimation(GameObject iGO)
	{
		GHTween tween = iGO.GetComponent<GHTween>();
		// An object without a GHTween is left as it is.
		if (tween != null)
			tween.StopAllCoroutines();
	}

	public static void SwitchImageTo(GameObject iGO, string iSpriteName)
	{
		ChangeSprite(iGO.transform.GetComponentInChildren<tk2dBaseSprite>(), iSpriteName);
	}

	public static void ChangeSprite(tk2dBaseSprite iSprite, string iSpriteName)
	{
		iSprite.SetSprite(iSpriteName);
	}

	public static PanelScript CreateAlertPanel(PanelScript.PanelButtonDelegate iOkAction, PanelScript.PanelButtonDelegate iCloseAction, string iTitle, string iDescription)
	{
		// OK is the yes-text; there is no no-action and the no-text is empty.
		return CreateConfirmationPanel(iOkAction, null, iCloseAction, iTitle, iDescription, "OK", string.Empty);
	}

	public static PanelScript CreateConfirmationPanel(PanelScript.PanelButtonDelegate iYesAction, PanelScript.PanelButtonDelegate iNoAction, PanelScript.PanelButtonDelegate iCloseAction, string iTitle, string iDescription, string iYesText, string iNoText)
	{
		PanelScript panel = (UnityEngine.Object.Instantiate(Resources.Load("HUD/Panel")) as GameObject).GetComponent<PanelScript>();
		panel.okDelegate = iYesAction;
		panel.noDelegate = iNoAction;
		panel.closeDelegate = iCloseAction;
		panel.title = iTitle;
		panel.description = iDescription;
		panel.okText = iYesText;
		panel.noText = iNoText;
		return panel;
	}

	public static PanelScript CreateBattleRunAdPanel(PanelScript.PanelButtonDelegate iOkAction)
	{
		return CreateAlertPanel(iOkAction, null, Localization.GetLocalizedString("BattleRunAdTitle"), Localization.GetLocalizedString("BattleRunAdDesc"));
	}

	// The funding panel offers the cheapest and the best-value coin packs.
	public static FundingPanelScript CreateFundingPanel()
	{
		IAPHandler iAPHandler = GameModel.instance.iAPHandler;
		FundingPanelScript panel = (UnityEngine.Object.Instantiate(Resources.Load("HUD/FundingPanel")) as GameObject).GetComponent<FundingPanelScript>();
		panel.cheapPackage = IAPItem.Coins1;
		panel.valuePackage = IAPItem.Coins6;
		panel.iAPConvertType = IAPConvertType.FundingPanel;
		panel.SetTitle(Localization.GetLocalizedString("FundingPanelTitle"), false);
		panel.SetDescription(Localization.GetLocalizedString("FundingPanelDesc"), false);
		panel.SetBuy(Localization.GetLocalizedString("FundingPanelBuy"));
		panel.SetIcon("coin");
		panel.SetCheapestDescription(Localization.GetLocalizedString("FundingPanelCheapest"));
		panel.SetCheapestPrice(iAPHandler.GetIAPFormattedPrice(panel.cheapPackage));
		panel.SetCheapestReward(iAPHandler.GetIAPRewardAmount(panel.cheapPackage).ToString());
		panel.SetValueDescription(Localization.GetLocalizedString("FundingPanelValue"));
		panel.SetValuePrice(iAPHandler.GetIAPFormattedPrice(panel.valuePackage));
		panel.SetValueReward(iAPHandler.GetIAPRewardAmount(panel.valuePackage).ToString());
		// Each delegate reads the package, convert type and note from the panel when pressed, so
		// changing them later changes the purchase, while the shown price and reward stay as set
		// here.
		panel.cheapestButtonDelegate = delegate(FundingPanelScript iPanel) { iAPHandler.PurchaseIAP(iPanel.cheapPackage, iPanel.iAPConvertType, iPanel.iAPConvertNote); };
		panel.valueButtonDelegate = delegate(FundingPanelScript iPanel) { iAPHandler.PurchaseIAP(iPanel.valuePackage, iPanel.iAPConvertType, iPanel.iAPConvertNote); };
		return panel;
	}

	public static object GetEnum(Type iType, string iName)
	{
		// Returns null for a name the enum lacks instead of throwing; the check is case-sensitive,
		// so 'arcade' finds nothing in StageID.
		return Enum.IsDefined(iType, iName) ? Enum.Parse(iType, iName) : null;
	}

	public static string ShowTimeSpanMinutesSeconds(TimeSpan iTimeSpan)
	{
		// Hours are dropped, so 1 h 5 min 3 s shows as 05:03.
		return iTimeSpan.ToString(@"mm\:ss");
	}

	public static string GetTimeSpanInString(TimeSpan iTimeSpan)
	{
		// Whole hours lead, even past a day: 26 h 5 min 3 s gives 26 plus :05:03, so 26:05:03.
		return (int)iTimeSpan.TotalHours + iTimeSpan.ToString(@"\:mm\:ss");
	}
}
