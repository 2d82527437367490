/*
 * Drives an animated pedestrian from traffic AI output: the AI's throttle, brake and steering
 * become a speed and direction that Locomotion applies each frame.
 */
using UnityEngine;

public class PedestrianController : MonoBehaviour {
	protected Animator animator;
	private float speed;
	public float direction;
	private Locomotion locomotion;
	private Rigidbody body;

	void Start () {
		body = GetComponent<Rigidbody>();
		animator = GetComponent<Animator>();
		locomotion = new Locomotion(animator);

		TSTrafficAI ai = GetComponent<TSTrafficAI>();
		ai.OnUpdateAI = OnAIUpdate;
		ai.UpdateCarSpeed = UpdateSpeed;
	}

	void UpdateSpeed(out float carSpeed) {
		carSpeed = body.velocity.magnitude;
	}
	/// <summary>
	/// Speed is throttle minus brake, clamped to 0..1: throttle 0.8 with brake 0.3 gives 0.5.
	/// </summary>
	void OnAIUpdate(float steering, float brake, float throttle, bool isUpSideDown) {
		speed = Mathf.Clamp01(throttle - brake);
		direction = steering;
	}
	void Update () {
		if(!animator)
			return;
		if(body.constraints != RigidbodyConstraints.FreezeRotation)
			body.constraints = RigidbodyConstraints.FreezeRotation;    

		// A steering value of 1 becomes 45.
		locomotion.Do(speed, 45 * direction);
	}
}
