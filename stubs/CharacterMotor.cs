// Stand-in for Unity's Standard Assets CharacterMotor script, which cannot be had: it moves its transform each frame along inputMoveDirection at a walking speed; unless flying, it falls by movement.gravity until its CharacterController stands on what lies below it, and is put there at once with no vertical speed.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 6;
		public float gravity = 20;
		public Vector3 velocity;
	}

	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;
	public bool flying;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	public void SetVelocity(Vector3 velocity)
	{
		movement.velocity = velocity;
	}

	void Update()
	{
		Vector3 step = inputMoveDirection * movement.maxForwardSpeed;
		if(!flying)
		{
			step.y = movement.velocity.y - movement.gravity * Time.deltaTime;
			RaycastHit below;
			float feet = GetComponent<CharacterController>().height / 2;
			if(Physics.Raycast(transform.position, Vector3.down, out below) && below.distance - feet <= -step.y * Time.deltaTime)
			{
				transform.position += Vector3.up * (feet - below.distance);
				step.y = 0;
			}
		}
		movement.velocity = step;
		transform.position += step * Time.deltaTime;
	}
}
