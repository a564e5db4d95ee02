/*
 * Counts frames over windows of just over one real-time second and shows the count as FPS in the
 * top-left corner. F1 toggles the label on and off.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
	private int frame;

	private double frameStartTime;

	private float fps;

	private bool bShow;

	private void Start()
	{
		frameStartTime = Time.realtimeSinceStartup;
		bShow = true;
	}

	private void Update()
	{
		frame++;
		if (Time.realtimeSinceStartup - frameStartTime > 1.0)
		{
			// The shown figure is the frame count of the last window. For example, 61 frames in
			// 1.02 s shows 61.
			fps = frame;
			frame = 0;
			frameStartTime = Time.realtimeSinceStartup;
		}
		if (Input.GetKeyDown(KeyCode.F1))
		{
			if (bShow)
			{
				bShow = false;
			}
			else
			{
				bShow = true;
			}
		}
	}

	private void OnGUI()
	{
		if (bShow)
		{
			GUI.Label(new Rect(0f, 0f, 200f, 20f), string.Concat("FPS : ", fps.ToString("f2")));
		}
	}
}
