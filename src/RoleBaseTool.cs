/*
 * Static helpers that convert between a camera's world space and a rectangle centred on its
 * origin, using viewport space (0 to 1 on each axis) as the step between them.
 */
using UnityEngine;

public static class RoleBaseTool {
	
	public static Vector3 WorldPositionToCanvasPosition (Camera _worldCamera, RectTransform _canvasRect, Vector3 _worldPosition)
	{
		Vector3 _screenPos = _worldCamera.WorldToViewportPoint (_worldPosition);
		
		// Viewport (0.5, 0.5) maps to (0, 0). For an 800x600 rect, viewport (1, 0) gives (400,
		// -300). z keeps the viewport depth.
		Vector3 _canvasPos = new Vector3 (_screenPos.x * _canvasRect.sizeDelta.x - _canvasRect.sizeDelta.x * 0.5f, _screenPos.y * _canvasRect.sizeDelta.y - _canvasRect.sizeDelta.y * 0.5f, _screenPos.z);
		
		return _canvasPos;
	}

	public static Vector3 WorldPositionToSizePosition (Camera _worldCamera, Vector2 sizeDelta, Vector3 _worldPosition)
	{
		Vector3 _screenPos = _worldCamera.WorldToViewportPoint (_worldPosition);
		
		// This is the same mapping with the size passed in directly, except that z is set to 0.
		Vector3 _canvasPos = new Vector3 (_screenPos.x * sizeDelta.x - sizeDelta.x * 0.5f, _screenPos.y * sizeDelta.y - sizeDelta.y * 0.5f, 0);
		
		return _canvasPos;
	}
	
	public static Vector3 CanvasPositionToWoldPostion (Camera _camera, Vector2 sizeDelta, Vector3 _canvasPosition)
	{
		Vector3 _worldViewPos = new Vector3 ();
		
		// This inverts the mapping above: canvas x of -400 on a width of 800 gives viewport x of
		// 0. A size of zero divides by zero.
		_worldViewPos.x = (sizeDelta.x * 0.5f + _canvasPosition.x) / sizeDelta.x;
		_worldViewPos.y = (sizeDelta.y * 0.5f + _canvasPosition.y) / sizeDelta.y;
		
		// Viewport z is the distance from the camera, so with 0 the world point lies in the
		// camera's own plane.
		_worldViewPos.z = 0f;
		
		return _camera.ViewportToWorldPoint (_worldViewPos);
	}	
}
