// Stand-in for Unity's Standard Assets CharacterMotor script, which cannot be had: it moves its transform each frame along inputMoveDirection at a walking speed; unless flying, it falls by movement.gravity until its CharacterController stands on what lies below it.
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
				step.y = (feet - below.distance) / Time.deltaTime;
		}
		movement.velocity = step;
		transform.position += step * Time.deltaTime;
	}
}
