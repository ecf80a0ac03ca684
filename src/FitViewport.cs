/*
 * Adjusts the attached camera once at start so a scene designed for virtualAspectRatio fits the
 * real screen aspect, by rescaling orthographic size, changing the vertical field of view or
 * forcing the camera aspect.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FitViewport : MonoBehaviour {

	[SerializeField] float virtualAspectRatio;
	[SerializeField] ScaleMode scaleMode;

	void Start () 
	{
		var physicalAspectRatio = (float)Screen.width / Screen.height;

		if (camera.isOrthoGraphic)
		{
			switch (scaleMode)
			{
			case ScaleMode.ScaleAndCrop:
				// For 16:9 content on a 4:3 screen, 1.78 / 1.33 enlarges the size by about 1.33.
				camera.orthographicSize *= virtualAspectRatio / physicalAspectRatio;
				break;
			case ScaleMode.ScaleToFit:
				if (virtualAspectRatio <= physicalAspectRatio)
					return;

				camera.orthographicSize *= virtualAspectRatio / physicalAspectRatio;
				break;

			case ScaleMode.StretchToFill:
				camera.aspect = virtualAspectRatio;
				break;
				
			}
		}
		else
		{
			switch (scaleMode)
			{
			case ScaleMode.ScaleAndCrop:
				// Scales the tangent of the half-angle rather than the angle, since the visible
				// height grows with the tangent.
				camera.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * virtualAspectRatio / physicalAspectRatio) * Mathf.Rad2Deg;
				break;
			case ScaleMode.ScaleToFit:
				if (virtualAspectRatio <= physicalAspectRatio)
					return;
				
				camera.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * virtualAspectRatio / physicalAspectRatio) * Mathf.Rad2Deg;
				break;
				
			case ScaleMode.StretchToFill:
				camera.aspect = virtualAspectRatio;
				break;
				
			}
		}
	}

}
