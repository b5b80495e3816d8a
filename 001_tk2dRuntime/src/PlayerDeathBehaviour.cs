/*
 * Handles the player's death by reporting it to events_manager. A coroutine then hides the
 * equipped weapon and puts movement in the dead state. After one death-animation length it hides
 * the first child renderer, turns off the flashlight and loads the "autosave" save.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PlayerDeathBehaviour : deathBehaviourEntity
{
    protected DamageableEntity playerHealth;

    private Player player;
    private PlayerMovement movement;
    private PlayerAnimation animation;
    private FadeSystem fade;
    private Renderer mesh;

    private const int FadeToBlack = 1;
    private const int FadeFromBlack = 0;
    private bool flashlightBackup;


    private void Start()
    {
        this.playerHealth = base.GetComponent<DamageableEntity>();
        // Throws if no object tagged FadeCamera exists.
        fade = GameObject.FindGameObjectWithTag("FadeCamera").GetComponentInChildren<FadeSystem>();
        mesh = GetComponentInChildren<Renderer>();

        player = GetComponent<Player>();
        movement = GetComponent<PlayerMovement>();
        animation = GetComponent<PlayerAnimation>();
    }

    public override void Entity_Died(StatusEffect effects, bool explosive, DamageType type)
    {
        events_manager.playerDied(this.gameObject);
		StartCoroutine(LoadRespawn());
    }

	private IEnumerator LoadRespawn()
	{
		if (player.EquippedWeapon != null)
		{
			player.EquippedWeapon.Model.enableWeapon(false);
		}

		movement.ChangeState(PlayerEnums.PlayerState.dead);
		// Waits the death clip's full length so the animation plays out before the mesh hides and
		// the save loads.
		yield return new WaitForSeconds(animation.anims.death.length);
		mesh.enabled = false;
		PlayerFlashlight.Active = false;
		scr_LoadSaveManager.Load("autosave");
	}
}
