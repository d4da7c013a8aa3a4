using UnityEngine;

public class SandPileWeaponScript : WeaponScript {
    public bool cameFromSwipe;
	protected override void OnCollisionEnter(Collision iCollision)
	{
		
	}

    private void OnTriggerEnter(Collider iCollider) 
    {
        // hasCollided keeps the sand from acting more than once.
        if(!hasCollided && iCollider.gameObject.name == "head")
        {
            hasCollided = true;
            BodyPart bp = iCollider.GetComponent<BodyPart>();
            if (bp != null)
            {
                bp.bossScript.PlaySandInEyesAction();
            }
			
			if( cameFromSwipe )
			{
				// if it came from swiping the cursor, then it's for objective 20
				// but if it came from the power book, then it doesn't complete the objective 20
				// because it's for objective 21
				if( GameModel.instance.GetObjectiveInfo(ObjectiveID.Objective20).objectiveState == ObjectiveState.Showing )
				{
					GameModel.instance.CompleteObjective(ObjectiveID.Objective20);
				}
			}
        }
    }	 
}
