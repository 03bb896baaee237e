/*
 * Moves the dog sideways every physics step at walk or run speed; Flip reverses its heading and
 * mirrors trActive.
 */
using UnityEngine;

public class DogAction : MonoBehaviour
{
    private const float speedWalk = 0.02f;
    private const float speedRun = 0.08f;
	public Transform trActive;

    private float faceDirection = 1f;
    private float curSpeed = speedWalk;
	
	void FixedUpdate()
    {
        // Adds curSpeed times faceDirection to x each step, so walking at 0.02 per step is 1 unit
        // per second with a 0.02 s fixed step.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x +  (curSpeed * faceDirection),
                                   gameObject.transform.position.y);
    }
	
	public void Flip()
	{
        faceDirection *= -1;
        trActive.localScale = new Vector3(-trActive.localScale.x, trActive.localScale.y);
 	}

    public void SetWalkSpeed()
    {
        curSpeed = speedWalk;
    }

    public void SetRunSpeed()
    {
        curSpeed = speedRun;
    }
}
