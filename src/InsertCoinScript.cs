using UnityEngine;

/// <summary>
/// A coin slot: a click inserts a coin. InsertCoinAction charges coinChargedAmount; the subclasses
/// call it only when the player has enough coins.
/// </summary>
public class InsertCoinScript : StageObjectScript
{
	public int coinChargedAmount = 10;
	
	protected override void ClickAction( Vector3 iBeganPos, Vector3 iCurrentPos )
	{
		InsertCoinAction();
	}
	
	public virtual void InsertCoinAction()
	{
		GameModel.instance.AddCoins( -coinChargedAmount, IncomeType.None );
	}
}
