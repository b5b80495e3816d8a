/*
 * While either fire button is held, casts a ray from the UI camera through the mouse position
 * against layer 8 only and passes the hit coordinates to the ship map container's ProcessInput.
 * When either button is released, LateUpdate tells the container that clicking stopped.
 */
using static DarkMatterEnums;
using UnityEngine;

public partial class ShipMapPanelClick : MonoBehaviour
{
	private ShipMapContainer container;
	private Camera interfaceCamera;
	
	void Start()
	{ 
		if (GameObject.FindWithTag("ShipMapContainer"))
		{ 
			container = GameObject.FindWithTag("ShipMapContainer").GetComponent<ShipMapContainer>();
		}

        interfaceCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
	}
	
	void Update()
	{
		var clicking = cInput.GetButton("Fire2") || cInput.GetButton("Fire1");

        if (!clicking)
            return;

        Vector2 coords;
        Ray ray = interfaceCamera.ScreenPointToRay(Mouse.GetMousePosition());
        // 1 << 8 is a mask that selects only layer 8.
        bool shipMap = CastRay(ray, 1 << 8, out coords, interfaceCamera);

		if(clicking && shipMap)
		{ 
			container.ProcessInput(coords);
		}
	}
	
	void LateUpdate()
	{
		if (cInput.GetButtonUp("Fire2") || cInput.GetButtonUp("Fire1"))
		{ 
			container.StoppedClicking();
		}
	}
}
