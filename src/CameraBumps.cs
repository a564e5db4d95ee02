/*
 * Head bob for the player camera. While the player moves on the ground, the code advances a phase,
 * myTime, and offsets the camera's local position from its starting position using the movingX and
 * movingY curves. It plays a footstep each time the sideways sway changes side. After more than
 * 0.2 s in the air, landing plays the receptionY dip, reusing myTime as its clock, and it tells
 * GunController when the landing starts and ends. SetSoulEffects and RemoveSoulEffects scale the
 * bob multipliers and restore them.
 */
using UnityEngine;

public class CameraBumps : MonoBehaviour {

    public CharacterController characterController;
	public AnimationCurve movingX;
	public AnimationCurve movingY;
	public AnimationCurve receptionY;
	public float multiX;
	public float multiY;
	public float multiTime;

	
	/// <summary>
	/// Captured in Awake; offsets are always added to it, so the bob cannot drift.
	/// </summary>
	private Vector3 cameraDefaultPosition;

	/// <summary>
	/// Written at the end of every Update, even while the bob is paused, so landing compares
	/// against the previous frame.
	/// </summary>
	public bool lastGroundedState;
	
	private float myTime = 0;

	public bool receptioning = false;
	private float receptionDuration;
    private Controls controlScript;

    private GunController gunController;

    float defaultMultiX = 0f;
    float defaultMultiY = 0f;
    float defaultMultiTime = 0f;

    bool previousSign = false;

	void Start()
	{
        gunController = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").FindChild("PlayerCamera").FindChild("Gun").GetComponent<GunController>();
	}
	
	// Use this for initialization
	void Awake () {
		characterController = GameObject.Find("Player").GetComponent<CharacterController>();
		cameraDefaultPosition = this.transform.localPosition;

		lastGroundedState = true;
		receptioning = false;
		receptionDuration = 0.6f;
        myTime = 0;
        controlScript = GameObject.Find("Character").transform.FindChild("PlayerContainer").FindChild("Player").GetComponent<Controls>();

	}
	
	// Update is called once per frame
	void Update () {
       if (!controlScript.inKinematic && !controlScript.GetInMiniGame() && !controlScript.GetCameraTransitionState() && controlScript.canControl && !(controlScript.GetHp() <= 0))
        {
            float playerSpeed = controlScript.GetPlayerInducedHorizontalSpeed();

            if (controlScript.GetMovingCharacter() == true && (characterController.isGrounded || controlScript.playerOnMovingPlatform || controlScript.gravityBoost) && receptioning == false)
            {
                // The phase grows with speed, e.g. speed 4 and multiTime 0.5 at 60 fps adds 4 ×
                // 0.5 / 60 ≈ 0.033 per frame.
                myTime += Time.deltaTime * playerSpeed * multiTime;
            }
            else
            {
                if (receptioning == false)
                {
                    // When not walking, the phase eases to the nearest whole number at 1 per
                    // second, e.g. 2.3 reaches 2 after 0.3 s.
                    float nearestInt = Mathf.RoundToInt(myTime);
                    myTime = Mathf.MoveTowards(myTime, nearestInt, Time.deltaTime);
                }
            }

            if (receptioning == false)
            {
                Vector3 cameraTemp = this.transform.localPosition;
                cameraTemp.y = movingY.Evaluate(myTime) * multiY + cameraDefaultPosition.y;
                // X is sampled at half the phase, so it advances half as fast as Y.
                cameraTemp.x = (movingX.Evaluate(myTime * 0.5f)) * multiX + cameraDefaultPosition.x;
                this.transform.localPosition = cameraTemp;

                if (controlScript.GetMovingCharacter() == true)
                {
                    // The value is rounded to 2 decimals, and a step plays when the sway goes past
                    // ±0.2 on the side opposite the last step. Because previousSign starts false,
                    // the first step needs positive sway.
                    float movingXRounded = (float)System.Math.Round(movingX.Evaluate(myTime * 0.5f), 2);

                    if (movingXRounded >= 0.2f || movingXRounded <= -0.2f)
                    {
                        bool sign = movingXRounded > 0;
                        if (sign != previousSign)
                        {
                            FootStepController.Instance.PlayFootstepSound();
                            previousSign = movingXRounded > 0;
                        }
                    }
                }
            }

            if (characterController.isGrounded || controlScript.playerOnMovingPlatform || controlScript.gravityBoost)
            {
                // A landing needs grounded now, airborne last frame and more than 0.2 s in the
                // air; myTime is reset to serve as the landing clock.
                if (lastGroundedState == false && controlScript.GetTimeInAir() > 0.2f)
                {
                    gunController.PlayerIsReceptioning(true);
                    gunController.PlayerIsJumping(false);
                    myTime = 0f;
                    receptioning = true;

                    if (controlScript.GetGunStatus() && gunController.IsAiming())
                    {
                        gunController.StartReception();
                    }

                    FootStepController.Instance.PlayReceptionSound();
                }
            }

            if (receptioning == true)
            {
                // The clock runs at double speed, so receptionDuration 0.6 lasts 0.3 s of real
                // time.
                myTime += Time.deltaTime * 2;

                Vector3 cameraTemp = this.transform.localPosition;

                cameraTemp.y = cameraDefaultPosition.y + receptionY.Evaluate(myTime);

                this.transform.localPosition = cameraTemp;

                if (myTime >= receptionDuration)
                {
                    receptioning = false;
                    myTime = 0;
                    // Resetting previousSign means the next positive sway plays a step again.
                    previousSign = false;

                    gunController.PlayerIsReceptioning(false);
                }
            }
        }
        // Runs outside the guard above, so the grounded state stays current during kinematics and
        // menus.
        if (characterController.isGrounded || Controls.Instance.playerOnMovingPlatform || Controls.Instance.gravityBoost)
		{
			lastGroundedState = true;
		}
		else
		{
			lastGroundedState = false;
		}

	}

	public float GetMyTime()
	{
		return myTime;
	}

	/// <summary>
	/// Saves the current values, then scales them, e.g. multiY 0.1 becomes 0.15 and multiTime 1
	/// becomes 0.5. Call it once before each RemoveSoulEffects, since a second call saves already
	/// scaled values.
	/// </summary>
	public void SetSoulEffects()
	{
		defaultMultiX = multiX;
		defaultMultiY = multiY;
		defaultMultiTime = multiTime;
		
		multiX *= 1.2f;
		multiY *= 1.5f;
		multiTime = multiTime / 2.0f;
	}

	/// <summary>
	/// Restores the values saved by SetSoulEffects; they are 0 until that has been called.
	/// </summary>
	public void RemoveSoulEffects()
	{
        multiY = defaultMultiY;
		multiX = defaultMultiX;
		multiTime = defaultMultiTime;
	}
}
