/*
 * Locks the cursor on a left click while time is running, and frees it when Escape is pressed.
 */
using UnityEngine;

public class LockMouse : MonoBehaviour {

    void Start () {

	}
	
	void Update () {

        if (Input.GetMouseButtonDown(0) && Time.timeScale > 0)
        {
            LockCursor();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }
}
