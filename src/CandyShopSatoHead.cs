/*
 * A floating head that is pushed upward every frame. It shows the Ehehe sprite while moving faster
 * than the square root of 0.6 (about 0.77) and the happy sprite otherwise. expression remembers
 * the current face, so the sprite is set only when the face changes.
 */
using UnityEngine;

public class CandyShopSatoHead : MonoBehaviour {

	public tk2dSprite expressionSprite;

	private BossExpression expression = BossExpression.Happy;

	private void Update() {
		rigidbody.AddForce(100.0f * Vector3.up);
		if (rigidbody.velocity.sqrMagnitude > 0.6f) {
			if (expression != BossExpression.Ehehe) {
				expression = BossExpression.Ehehe;
				expressionSprite.SetSprite("Expression_Ehehe_0");
			}
		} else {
			if (expression != BossExpression.Happy) {
				expression = BossExpression.Happy;
				expressionSprite.SetSprite("Expression_Happy_0");
			}
		}
	}
}
