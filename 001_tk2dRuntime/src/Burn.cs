/*
 * Eases Threshold toward 0 each frame by deltaTime/Speed of what remains, about 4.6 s from 1 to
 * 0.1 at Speed 2. It then flips Switch between 0 and 1, resets Threshold to 1 and sends both to
 * the material.
 */
using UnityEngine;

public class Burn : MonoBehaviour {
    public int Switch = 0;
    public float Threshold = 1f;
    public float Speed = 2.0f;
    void Update()
    {
        Threshold = Mathf.Lerp(Threshold, 0, Time.deltaTime / Speed);

        if (Threshold < 0.1f)
        {
            switch (Switch)
            {
                case 0:
                    Switch = 1;
                    break;
                    
                case 1:
                    Switch = 0;
                    break;
            }
            Threshold = 1;
        }
        renderer.material.SetFloat("_Threshold", Threshold);
        renderer.material.SetFloat("_Switch", Switch);
    }
}
