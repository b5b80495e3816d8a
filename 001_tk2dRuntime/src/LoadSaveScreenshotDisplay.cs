/*
 * Shows a saved game's screenshot on this object's renderer. Start only warns if the local x and z
 * scale, times ten, differ from the screenshot width and height. SetSaveImage runs a coroutine
 * that creates the texture once, loads the screenshot file through a file URL, and shows the
 * renderer on success. It hides the renderer when the path is null, the file is absent, or loading
 * fails.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class LoadSaveScreenshotDisplay : MonoBehaviour {
    void Start() {
        // For a screenshot 160 wide, scale x must round to 16, since 16 * 10 = 160.
        if (Mathf.RoundToInt(transform.localScale.x * 10) != Mathf.RoundToInt(scr_LoadSaveManager.SaveScreenshotSize.width)) {
            Debug.LogWarning(String.Format("LoadSaveScreenshotDisplay scale x not set properly for screenshot width ({0} != {1})", 
                    Mathf.RoundToInt(transform.localScale.x * 10), Mathf.RoundToInt(scr_LoadSaveManager.SaveScreenshotSize.width)));
        }
        if (Mathf.RoundToInt(transform.localScale.z * 10) != Mathf.RoundToInt(scr_LoadSaveManager.SaveScreenshotSize.height)) {
            Debug.LogWarning(String.Format("LoadSaveScreenshotDisplay scale z not set properly for screenshot height ({0} != {1})", 
                    Mathf.RoundToInt(transform.localScale.z * 10), Mathf.RoundToInt(scr_LoadSaveManager.SaveScreenshotSize.height)));
        }
    }
    
    public void SetSaveImage(string saveName) {
        StartCoroutine("_SetSaveImage", saveName);
    }
    
    IEnumerator _SetSaveImage(string saveName) {
        // The texture is created only on the first load and is reused; each later load overwrites
        // its pixels.
        if (renderer.material.mainTexture == null) {
            renderer.material.mainTexture = new Texture2D(
                (int)scr_LoadSaveManager.SaveScreenshotSize.width,
                (int)scr_LoadSaveManager.SaveScreenshotSize.height,
                TextureFormat.ARGB32, false);
            renderer.material.shader = Shader.Find("Unlit/Texture");
        }
        var path = scr_LoadSaveManager.GetSaveScreenshotPath(saveName);
        if (path != null && File.Exists(path)) {
            // Backslashes are turned into forward slashes so a Windows path forms a valid file
            // URL.
            WWW www = new WWW("file:///" + path.Replace('\\', '/'));
            yield return www;
            
            if (www.error == null) {
                renderer.enabled = true;
                www.LoadImageIntoTexture((Texture2D)(renderer.material.mainTexture as Texture2D));
                renderer.material.color = Color.white;
            } else {
                renderer.enabled = false;
                // The renderer is hidden before the throw, so a failed load leaves nothing stale
                // on screen.
                throw new Exception(www.error);
            }
        } else {
            renderer.enabled = false;
        }
    }
}
