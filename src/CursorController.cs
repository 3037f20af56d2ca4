/*
 * Applies the configured cursor texture, hotspot and mode whenever SetCursor is called.
 */
using UnityEngine;

public class CursorController : MonoBehaviour {
	
	public Texture2D cursorTexture;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;
	public bool _active = false;
	
	public void SetCursor(){
		Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
	}
}
