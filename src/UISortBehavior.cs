using System;
using UnityEngine;

/// <summary>
/// Each late update sets every material on this renderer to one render queue below the widget's
/// draw call. For example, queue 3005 becomes 3004, so the widget draws after it.
/// </summary>
public class UISortBehavior : MonoBehaviour
{
	public UIWidget widgetInFrontOfMe;
	
	[NonSerialized]
	private Renderer m_renderer;
	private void Awake()
	{
		m_renderer = GetComponent<Renderer>();
	}
	
	private void LateUpdate()
	{
		if(widgetInFrontOfMe != null && widgetInFrontOfMe.drawCall != null)
		{
			int renderQueueToChangeTo = widgetInFrontOfMe.drawCall.renderQueue - 1;
			
			foreach (Material material in m_renderer.materials)
			{
				material.renderQueue = renderQueueToChangeTo;
			}
		}
	}
}
