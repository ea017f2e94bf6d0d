/*
 * Records its direct children at Awake and hides some of them on each enable, based on system
 * memory in megabytes. At 512 or less it hides every third child (indices 0, 3, 6, ...). Up to
 * 2048 it hides every second child, and above 2048 it hides none. Nothing here shows the hidden
 * children again.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocationElementController : MonoBehaviour
{
	private int childCount;
	private Transform selfTransform;
	public List<Transform> childElements = new List<Transform>();
	
	void Awake()
	{
		selfTransform = transform;
		childCount = selfTransform.childCount;
		if(childCount > 0)
		{
			for(int i = 0; i < childCount; i++)
			{
				childElements.Add(selfTransform.GetChild(i));
			}
    }
	}

	void OnEnable()
	{
		if(childCount > 0)
		{
			int ram = SystemInfo.systemMemorySize;
			int quality = 1;

			if (ram <= 512)
			{
				quality = 3;
			}
			else if (ram > 512 && ram <= 2048)
			{
				quality = 2;
			}

			if(quality != 1)
			{
				for (int i = 0; i < childCount; i++)
				{
					if (i % quality == 0)
					{
						childElements[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
