/*
 * Moves the player each frame from InputHandler's axes, rotated by the camera's yaw so that input
 * is camera-relative. The player turns either toward its movement or toward the point under the
 * mouse. Holding the right mouse button dashes and spends dashTimeLeft. Release starts a cooldown
 * that counts dashCoolDownTime down; at zero it refills the dash time and allows dashing again.
 * The trail shows while dashing.
 */
using UnityEngine;

[RequireComponent(typeof(InputHandler))]
public class TopDownCharacterMover : MonoBehaviour
{
    private InputHandler _input;
    [SerializeField] private GameObject trail;
    [SerializeField] private float DashTime;

    [SerializeField] private float DashSpeed;

    [SerializeField] private float DashCooldown;
    [SerializeField] private bool RotateTowardMouse;
    [SerializeField] private float MovementSpeed;

    [SerializeField] private float RotationSpeed;

    [SerializeField] private Camera Camera;

    [SerializeField] private Transform player;
    bool canDash = true;

    AudioManager am;

    float dashTimeLeft;
    float dashCoolDownTime;
    bool startCooldown;
    private void Awake()
    {
        _input = GetComponent<InputHandler>();

        // A scene object named "AM" with an AudioManager must exist.
        am = GameObject.Find("AM").GetComponent<AudioManager>();
        // dashTimeLeft refills to DashTime after the cooldown ends.
        dashTimeLeft = DashTime;
        trail.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        var moveDir = new Vector3(_input.InputVector.x, 0, _input.InputVector.y);
        // Normal movement is applied here every frame, so a dash adds to this movement instead of
        // replacing it.
        var movementVector = MoveTowardTarget(moveDir);

        if (!RotateTowardMouse)
        {
            RotateTowardMovementVector(movementVector);
        }

        if (RotateTowardMouse)
        {
            RotateFromMouseVector();
        }
        // Dashing continues until dashTimeLeft drops below zero. If the button stays held after
        // that, no cooldown begins until release.
        if (Input.GetMouseButton(1) && canDash && dashTimeLeft >= 0)
        {
            dashTimeLeft -= Time.deltaTime;
            Dash(moveDir);
            // Once a dash, as the trail shows.
            if (!trail.activeSelf) { am.Play("Dash"); }
            trail.SetActive(true);
            // The cooldown is reset to full on each dashing frame, so it is measured from the last
            // frame of the dash.
            dashCoolDownTime = DashCooldown;
        }
        // Also runs each cooldown frame, so the dash returns when it ends.
        if(Input.GetMouseButtonUp(1) || startCooldown)
        {
            canDash = false;
            startCooldown = true;
            trail.SetActive(false);
            // The check comes before this frame's decrement. With DashCooldown 1, dashing returns
            // roughly one second after release.
            if (dashCoolDownTime <= 0)
            {
                dashTimeLeft = DashTime;
                canDash = true;
                startCooldown = false;
                Debug.Log(canDash + "canDash2");
            }
        }
        // The countdown runs every frame after release.
        if(startCooldown)
        {
            dashCoolDownTime -= Time.deltaTime;
            Debug.Log(dashCoolDownTime + "dashCoolDownTime");
        }

    }

    private Vector3 Dash(Vector3 targetVector)
    {
        // With MovementSpeed 5 and DashSpeed 3, a dash adds 15 units per second on top of the
        // normal 5.
        var speed = MovementSpeed * DashSpeed * Time.deltaTime;

        targetVector = Quaternion.Euler(0, Camera.gameObject.transform.rotation.eulerAngles.y, 0) * targetVector;

        var targetPosition = transform.position + targetVector * speed;
        transform.position = targetPosition;

        return targetVector;
    }
    private void RotateFromMouseVector()
    {
        Ray ray = Camera.ScreenPointToRay(_input.MousePosition);

        // The ray reaches at most 300 units; if nothing is hit, the player keeps its facing.
        if (Physics.Raycast(ray, out var hitInfo, maxDistance:300f))
        {
            var target = hitInfo.point;
            // Flattening the target to the player's height keeps the turn to yaw only, with no
            // tilt.
            target.y = player.position.y;
            // This turns the assigned player transform, which may differ from this object's own
            // transform.
            player.LookAt(target);
        }
    }
    private Vector3 MoveTowardTarget(Vector3 targetVector)
    {
        var speed = MovementSpeed * Time.deltaTime;

        targetVector = Quaternion.Euler(0, Camera.gameObject.transform.rotation.eulerAngles.y, 0) * targetVector;

        var targetPosition = transform.position + targetVector * speed;
        transform.position = targetPosition;

        return targetVector;
    }

    private void RotateTowardMovementVector(Vector3 movementDirection)
    {
        // With zero input the rotation is skipped, so the player keeps its last facing instead of
        // snapping.
        if (movementDirection.magnitude == 0) { return; }
        var rotation = Quaternion.LookRotation(movementDirection);

        // RotationSpeed is a cap in degrees per frame, because it is not scaled by deltaTime.
        transform.rotation = Quaternion.RotateTowards(transform.rotation,rotation, RotationSpeed);
    }
}
