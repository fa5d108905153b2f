/*
 * Samples the Horizontal and Vertical axes and the mouse screen position each frame, and exposes
 * them read-only to other components.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    public Vector2 InputVector { get; private set; }
    public Vector3 MousePosition { get; private set; }
    // Update is called once per frame
    void Update()
    {
        float horizontalInput = Input.GetAxis("Horizontal");
        float verticalInput = Input.GetAxis("Vertical");

        InputVector = new Vector2(horizontalInput, verticalInput);
        MousePosition = Input.mousePosition;
    }
}
