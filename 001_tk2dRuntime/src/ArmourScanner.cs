/*
 * Animates armour appearing on the player by driving a shader blend height. On spawn point 0 of
 * level_01-1, or in the training level, it starts at 0 and eases toward ScanTarget each frame,
 * showing the elbow pads once it passes ElbowsAppearAt. Elsewhere the armour shows at once with
 * the height held at 3.
 */
using UnityEngine;

public class ArmourScanner : MonoBehaviour
{
    public const float MaxValue = 1.1f;
    public GameObject PlayerMesh;
    public SkinnedMeshRenderer ElbowPads;
    public float ElbowsAppearAt = 0.55f;

    float speed = 0.8f;
    public float scanVal;
    public float ScanTarget;
    bool UpdateArmor;

    void Start()
    {
        int value;
        int sp;
        // A missing spawn point state counts as spawn point 0.
        if (WorldState.Instance.GetIntState("spawnpoint" + Application.loadedLevelName, out value))
        {
            sp = value;
        }
        else
        {
            sp = 0;
        }

        if ((Application.loadedLevelName.Equals("level_01-1") && sp == 0) || Application.loadedLevelName.Equals("level_training"))
        {
            ScanTarget = 0.0f;
            scanVal = 0.0f;
            ElbowPads.enabled = false;
            UpdateArmor = true;
        }
        else
        {
            ScanTarget = MaxValue;
            scanVal = MaxValue;
            ElbowPads.enabled = true;
            UpdateArmor = false;
            PlayerMesh.renderer.material.SetFloat("_textureBlendHeight", 3.0f);
        }
    }

    void Update()
    {
        if (PlayerMesh)
        {
            if (UpdateArmor)
            {
                // Lerp moves a fraction speed*deltaTime of the remaining gap, so the value slows
                // as it nears the target; at 60 fps that is about 1.3% per frame.
                scanVal = Mathf.Lerp(scanVal, ScanTarget, speed * Time.deltaTime);
                scanVal = Mathf.Clamp(scanVal, 0.0f, MaxValue);

                if (scanVal > ElbowsAppearAt)
                {
                    ElbowPads.enabled = true;
                }

                PlayerMesh.renderer.material.SetFloat("_textureBlendHeight", scanVal);
            }
            else
            {
                PlayerMesh.renderer.material.SetFloat("_textureBlendHeight", 3.0f);
            }
        }
    }
}
