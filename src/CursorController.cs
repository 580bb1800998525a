/*
 * Manages two cursor mechanisms. One is an on-screen Image whose sprite is swapped for in-world
 * hints. The other is the hardware cursor, whose texture and lock state are set through Unity's
 * Cursor API for the inventory. Awake registers the singleton and locks and hides the hardware
 * cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorController : MonoBehaviour {

    public static CursorController _instance;

    public Image cursorImg;

    [Header("Cursors sprites")]
    public Sprite normal;
    public Sprite handTake;
    public Sprite handMove;
    public Sprite loup;
    public Sprite padlock;
    public Sprite door;

    [Header("Cursors textures")]
    public Texture2D handText;
    public Texture2D moveText;
    public Texture2D padlockText;
    public Texture2D loupeText;

    void Awake()
    {
        _instance = this;
        LockCursor();
    }

    public void SetHandMoveCursor()
    {
        cursorImg.sprite = handMove;
    }

    public void SetHandTakeCursor()
    {
        cursorImg.sprite = handTake;
    }

    public void SetLoupCursor()
    {
        cursorImg.sprite = loup;
    }

    public void SetNormalCursor()
    {
        cursorImg.sprite = normal;
    }

    public void SetPadlockCursor()
    {
        cursorImg.sprite = padlock;
    }

    /// <summary>
    /// This hides or shows the Image itself, whatever sprite it holds.
    /// </summary>
    public void EnabledCursor(bool enabled)
    {
        cursorImg.enabled = enabled;
    }

    public void SetEndLevelCursor()
    {
        cursorImg.sprite = door;
    }

    public bool ReturnCursorEnabled()
    {
        return cursorImg.enabled;
    }
	
    /// <summary>
    /// Frees the pointer; the argument alone decides whether it is visible.
    /// </summary>
    public void UnlockCursor(bool showCuror)
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = showCuror;
    }

    public void LockCursor()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void SetInventoryHandCursor()
    {
        // A zero hotspot puts the click point at the texture's top-left corner.
        Cursor.SetCursor(handText, Vector2.zero, CursorMode.Auto);
    }

    public void SetInventoryPadlockCursor()
    {
        Cursor.SetCursor(padlockText, Vector2.zero, CursorMode.Auto);
    }

    public void SetInventoryLoupeCursor()
    {
        Cursor.SetCursor(loupeText, Vector2.zero, CursorMode.Auto);
    }

    public void SetInventoryMoveCursor()
    {
        Cursor.SetCursor(moveText, Vector2.zero, CursorMode.Auto);
    }

    public void SetInventoryNormalCursor()
    {
        // A null texture restores the system's default cursor.
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void HideInventoryCursor()
    {
        // Hide and show change only visibility, not the lock state.
        Cursor.visible = false;
    }

    public void ShowInventoryCursor()
    {
        Cursor.visible = true;
    }
}
