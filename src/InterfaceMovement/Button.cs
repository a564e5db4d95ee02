/*
 * Each frame fades the renderer's alpha toward 1 while the parent ButtonManager focuses this
 * button, and toward 0.5 otherwise.
 */
using UnityEngine;

namespace InterfaceMovement {
	public class Button : MonoBehaviour
	{
		private Renderer cachedRenderer;
		
		public Button up, down, left, right;

		void Start()
		{
			cachedRenderer = GetComponent<Renderer>();
		}
		
		void Update()
		{
			ButtonManager manager = transform.parent.GetComponent<ButtonManager>();
			
			bool isFocused = (manager.focusedButton == this);
			
			Color color = cachedRenderer.material.color;
			// At 3 units per second, going from 0.5 to 1 takes about 0.17 s.
			color.a = Mathf.MoveTowards( color.a, isFocused ? 1.0f : 0.5f, Time.deltaTime * 3.0f );
			cachedRenderer.material.color = color;
		}
	}
}
