/*
 * Shows or hides a minimap icon's renderer. When the map completes or the player changes tile, the
 * mapBuilder found by the "minimap_object" tag decides visibility from the icon's position, and a
 * visible result marks it discovered. Until then, if PositionReactive is set, Update shows the
 * icon while the player is within 50 units. Start subscribes first, OnEnable subscribes again
 * after a disable, and OnDisable unsubscribes.
 */
using UnityEngine;

public class MiniMapIcon_Controller_scr : MonoBehaviour {
    mapBuilder builder;
    bool BeenDiscovered = false;
    public bool PositionReactive = false;
	// Use this for initialization
	void Start () {
        builder = GameObject.FindGameObjectWithTag("minimap_object").GetComponent<mapBuilder>();
        // Both events run the same handler, so either one re-checks visibility.
        builder.mapComplete+=new mapBuilder.mapEventz(builder_playerTileChanged);
        builder.playerTileChanged+=new mapBuilder.mapEventz(builder_playerTileChanged);

	}

    void OnEnable() {
        // builder is found in Start, so this subscribes again only after a disable.
        if (builder != null) {
            builder.mapComplete+=new mapBuilder.mapEventz(builder_playerTileChanged);
            builder.playerTileChanged+=new mapBuilder.mapEventz(builder_playerTileChanged);
        }
    }

    void OnDisable() {
        if (builder != null) {
            builder.mapComplete-=new mapBuilder.mapEventz(builder_playerTileChanged); 
            builder.playerTileChanged-=new mapBuilder.mapEventz(builder_playerTileChanged); 
        }

    }

    void builder_playerTileChanged() {
        renderer.enabled = builder.IconCurrentlyVisible(transform.position);
        // A later hidden result clears this flag, and Update's distance check resumes.
        BeenDiscovered = renderer.enabled;
    }

	// Update is called once per frame
	void Update () {
        if (BeenDiscovered || !PositionReactive) return;
        float dist = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y),
            new Vector2(PlayerMovement.PlayerPosition.x, PlayerMovement.PlayerPosition.y));
        // Only x and y count; for example, 30 units away shows the icon and 60 hides it.
        renderer.enabled =  dist<50f;

	}
}
