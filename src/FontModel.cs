/*
 * Holds font and material pairs and gives each HUD or panel text one of them: titles, buy buttons
 * and the store icon get the bold pair, and descriptions get the plain pair.
 */
using UnityEngine;

/// <summary>
/// The fonts of the HUD and the panels, assigned by the scene.
/// </summary>
public class FontModel
{
	public TextAsset coinFatFont;
	public Material coinFatMaterial;
	public TextAsset diamondFatFont;
	public Material diamondFatMaterial;
	public TextAsset boldFont;
	public Material boldMaterial;
	public TextAsset plainFont;
	public Material plainMaterial;

	/// <summary>
	/// Each setter passes SetFont the font and the material of the same pair, so a text's look
	/// changes in its one method.
	/// </summary>
	public void SetAlertPanelTitleFont(SpriteText iText)
	{
		iText.SetFont(boldFont, boldMaterial);
	}

	public void SetAlertPanelDescriptionFont(SpriteText iText)
	{
		iText.SetFont(plainFont, plainMaterial);
	}

	public void SetFundingPanelBuyButtonFont(SpriteText iText)
	{
		iText.SetFont(boldFont, boldMaterial);
	}

	public void SetFundingPanelCheapestBuyDescriptionFont(SpriteText iText)
	{
		iText.SetFont(plainFont, plainMaterial);
	}

	public void SetFundingPanelValueBuyDescriptionFont(SpriteText iText)
	{
		iText.SetFont(plainFont, plainMaterial);
	}

	public void SetHUDStoreIconFont(SpriteText iText)
	{
		iText.SetFont(boldFont, boldMaterial);
	}
}
