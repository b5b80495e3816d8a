/*
 * Handles the visual and audio side of one weapon: it shows or hides the weapon's parts, plays its
 * sounds and produces the muzzle flash. Awake grabs the Flashlight component and Start finds the
 * LightManager by tag. While the weapon is selected, the flashlight follows
 * PlayerFlashlight.Active and Update broadcasts its position and aim each frame. A muzzle flash
 * plays the child particle systems, lights muzzleLight and borrows a pooled dynamic light, and a
 * coroutine turns both off after 0.1 seconds.
 */
using UnityEngine;

public class WeaponModel : MonoBehaviour
{
    public Transform weaponMuzzle;
    public GameObject weapon_mesh;
    public GameObject Flashlight;

    private ParticleSystem[] muzzleParticles;
    public Light muzzleLight;
    public Transform shoulder_pivot;
    public LaserPointer thePointer;

    public GameObject HandgunLed1;
    public GameObject HandgunLed2;

    public bool tezting;

    private bool currentlySelected;

    public WeaponSoundEmitter SoundEmitter;

    private Flashlight flashlight;
    private LightManager lightManager;
    private bool previousEnableState;

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so a disabled model stops reacting to
        // flashlight toggles.
        PlayerFlashlight.FlashlightUpdated += FlashlightUpdated;
    }

    /// <summary>
    /// Ignored while this weapon is not selected, so only the drawn weapon's flashlight follows the
    /// player's setting.
    /// </summary>
    private void FlashlightUpdated()
    {
        if (currentlySelected)
        {
            flashlight.Enabled(PlayerFlashlight.Active);
        }
    }

    private void OnDisable()
    {
        // Cancels any StartBeamLoop still pending from StartBeamSound, so the loop cannot start
        // after the model is disabled.
        CancelInvoke("StartBeamLoop");

        PlayerFlashlight.FlashlightUpdated -= FlashlightUpdated;
    }

    private void Awake()
    {
        flashlight = Flashlight.GetComponent<Flashlight>();
        // The flashlight starts dark, and enableWeapon turns it on when the weapon is selected.
        flashlight.Enabled(false);
    }

	// Use this for initialization
	void Start () 
    {
        muzzleLight.enabled = false;
        lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
	}

    /// <summary>
    /// Shows or hides the mesh, muzzle, laser pointer and optional handgun LEDs. The sound emitter
    /// is toggled and the cock sound played only when the state differs from the previous call,
    /// while the draw sound plays on every enabling call.
    /// </summary>
    public void enableWeapon(bool enableThis)
    {
        if (HandgunLed1 != null)
        {
            HandgunLed1.SetActive(enableThis);
        }
        if (HandgunLed2 != null)
        {
            HandgunLed2.SetActive(enableThis);
        }

        weapon_mesh.SetActive(enableThis);
        weaponMuzzle.gameObject.SetActive(enableThis);
        thePointer.gameObject.SetActive(enableThis);

        currentlySelected = enableThis;

        // previousEnableState starts false, so a first call with false skips this block.
        if (enableThis != previousEnableState)
        {
            SoundEmitter.gameObject.SetActive(enableThis);
            SoundEmitter.PlaySound(DMWeaponSound.Cock);
        }

        previousEnableState = enableThis;
        if (enableThis)
        {
            flashlight.Enabled(PlayerFlashlight.Active);
            SoundEmitter.PlaySound(DMWeaponSound.Draw);
        }
        else
        {
            flashlight.Enabled(false);
        }
    }

    /// <summary>
    /// Attaches the model under the given parent and snaps it to the parent's origin with zero
    /// local rotation.
    /// </summary>
    public void reParent(Transform thisParent)
    {
        transform.parent = thisParent;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
    }

    public void grabParticles()
    {
        muzzleParticles = transform.GetComponentsInChildren<ParticleSystem>();
    }

    public void fireMuzzleParticles(Vector3 FireDirection)
    {
        if (tezting)
            Debug.Break(); // pauses the game

        if (SoundEmitter.WeaponType != DarkMatterEnums.Weapons.Beamweapon) // Don't fire the looping sound for the beam
        {
            SoundEmitter.PlaySound(DMWeaponSound.Fire);
        }

        // Particle systems are collected lazily on the first shot if grabParticles was not called,
        // and null entries are skipped below.
        if (muzzleParticles == null)
        {
            grabParticles();
        }

        if (muzzleParticles != null)
        {
            foreach (var muzParts in muzzleParticles)
            {
                if (muzParts != null)
                {
                    muzParts.Play();
                }
            }
        }
        muzzleLight.enabled = true;

        if (lightManager != null)
        {
            // Pooled light; when there is no LightManager or the pool returns null, no coroutine
            // is started for this shot.
            DynamicLightOverlay l = lightManager.AcquireDynamicLight();
            if (l != null)
            {
                l.Position = weaponMuzzle.position;
                l.Intensity = 2;
                l.Width = 4;
                l.Height = 4;
                l.Color = new Color(1.0f, 1.0f, 1.0f);
                StartCoroutine(turnOffMuzzleLight(0.1f, l));
            }
        }
        
        events_manager.MuzzleFlashErupted(weaponMuzzle.position);
    }

    public void playCockingSound()
    {
        SoundEmitter.PlaySound(DMWeaponSound.Cock);
    }

    public void playEmptySound()
    {
        SoundEmitter.PlaySound(DMWeaponSound.Dry);
    }

    public void playReloadingSound()
    {
        SoundEmitter.PlaySound(DMWeaponSound.Reload);
    }

    public void playDroppedShellSound(Vector3 position)
    {
        SoundEmitter.PlaySound(DMWeaponSound.EmptyShell, position, 0.6f, 210); // 210 is magic number for the center of the wall
    }

    public void StartBeamSound()
    {
        SoundEmitter.PlaySound(DMWeaponSound.Fire);
        WeaponSoundSet set = WeaponSoundLibrary.SoundSetIndex[(int)DarkMatterEnums.Weapons.Beamweapon];
        AudioClip fireSound = set.Fire[0];
        // Schedules the loop for when the first beam fire clip ends; samples divided by frequency
        // is its length in seconds, e.g. 88200 samples at 44100 Hz gives 2 seconds.
        Invoke("StartBeamLoop", (float)fireSound.samples / fireSound.frequency);
    }

    public void StopBeamSound()
    {
        SoundEmitter.StopLoopedSounds();
        Game.RemoveSoundFromPauseBackup(SoundEmitter.GetComponent<AudioSource>());
    }

    /// <summary>
    /// Starts the looped sound only if player 0 is still auto-firing when the fire clip ends.
    /// </summary>
    private void StartBeamLoop()
    {
        Player player = PlayerManager.GetPlayerComponent(0);
        if (player != null && player.IsAutoFiring == true)
        {
            SoundEmitter.PlaySound(DMWeaponSound.EmptyShell, true);
        }
    }

    /// <summary>
    /// After the delay, turns the muzzle light off and returns the pooled light to the
    /// LightManager.
    /// </summary>
    System.Collections.IEnumerator turnOffMuzzleLight(float thisLong, DynamicLightOverlay lo)
    {
		yield return new WaitForSeconds(thisLong);
        muzzleLight.enabled = false;
        lightManager.ReleaseDynamicLight(lo);
    }

    private void Update()
    {
        if (currentlySelected)
        {
            // The flashlight's local +X axis in world space is the aim direction broadcast to
            // listeners.
            Vector3 baseDirection = Flashlight.transform.TransformDirection(new Vector3(1, 0, 0));
            baseDirection.Normalize();
            events_manager.FireFlashlightMoved(Flashlight.transform.position, baseDirection, PlayerFlashlight.Active);
        }
    }

    public bool IsCurrentlySelected()
    {
        return currentlySelected;
    }
}
