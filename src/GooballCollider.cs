using UnityEngine;

/// <summary>
/// While switched on with the lattice, tells the ball when its goo surface touches solid ground:
/// a ray from the ball's centre down the lattice's up vector, as long as the lattice base reaches.
/// </summary>
public class GooballCollider : MonoBehaviour
{
	void FixedUpdate()
	{
		BallController ball = BallController.GetBall();
		GooLattice lattice = GetComponent(typeof(GooLattice)) as GooLattice;
		if (ball == null || lattice == null)
			return;
		
		float reach = ball.GetRadius() * lattice.baseSize;
		RaycastHit hit;
		// Layer mask 1 means only the default layer is hit.
		if (Physics.Raycast(ball.transform.position, -lattice.GetUpVector(), out hit, reach, 1) && !hit.collider.isTrigger)
		{
			ball.SendMessage("GooballCollision");
		}
	}
}
