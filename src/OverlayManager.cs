/*
 * Sets which customers of a store are drawn. Background customers are left as they are and
 * non-scanning ones are shown. Of the scanning customers, only the first in list order keeps its
 * renderer and shadow enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public static class OverlayManager
{
	public static void Update(PlayerStore store)
	{
		bool isScanningShown = false;
		List<ClientAI> list = store.clientList;
		for(int i=0;i<list.Count;i++)
		{
			ClientAI ai = list[i];
			if (ai.data.isRunInBackground)
				continue;
			
			if (ai.data.isScanning)
			{
				if (!isScanningShown)
				{
					isScanningShown=true;
					ai.cacheRenderer.enabled = true;
					ai.cacheShadowRenderer.enabled = true;
				}
				else
				{
					ai.cacheRenderer.enabled = false;
					ai.cacheShadowRenderer.enabled = false;
				}
			}
			else
			{
				ai.cacheRenderer.enabled = true;
				ai.cacheShadowRenderer.enabled = true;
			}
		}
	}
}
