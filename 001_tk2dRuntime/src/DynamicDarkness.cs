/*
 * Darkens the camera image as a post effect. Each rendered frame it paints light shapes into two
 * temporary screen-sized textures, then blits the camera image through a composite shader. That
 * shader combines the two textures with a flashlight cone, an overall Intensity and a 256-texel
 * lookup built from RemapCurve. The darkness target gets the player light and each visible static
 * and dynamic light through darknessMaterial, and the color target gets the same shapes through
 * colorMaterial; both start from white. Start and the event handlers fill in the light manager and
 * the overlay and flashlight transforms that these draws read.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class DynamicDarkness : PostEffectsBase
{
    private Material compositeMaterial;
    private Material darknessMaterial;
    private Material colorMaterial;

    public float FlashlightDepth = 8f;

    /// <summary>
    /// Overall darkness level sent as _Intensity. It is set to StartingIntensity in Start, and
    /// where DynamicDarknessControl is present it is eased toward that component's target every
    /// Update.
    /// </summary>
    public float Intensity;

    private LightManager lightManager;

    public float StartingIntensity = .7f;

    public float FlashlightIntensity = 1f;

    public Texture2D FlashlightTexture;

    public float PlayerlightIntensity = 1f;

    /// <summary>
    /// World-space half size of the square drawn around lightOverlay; with a radius of 4 the square
    /// spans 8 units each way.
    /// </summary>
    public float PlayerLightRadius = 4f;

    /// <summary>
    /// World-space half size of the box whose viewport extent sets the flashlight texture scale in
    /// SetFlashlight.
    /// </summary>
    public float FlashlightRadius = 8f;

    public float IntensityCap = 4f;

    public Texture2D PlayerLightTexture;

    public Texture2D RoundLightTexture;

    /// <summary>
    /// The flashlight is drawn only when this is set and WeaponEquipped has supplied a flashlight
    /// transform.
    /// </summary>
    public bool FlashlightOn;

    /// <summary>
    /// Sampled into curveTex by UpdateCurve over the time span from 0 to its last key; when null, a
    /// two-key default is created there.
    /// </summary>
    public AnimationCurve RemapCurve;

    /// <summary>
    /// 256x1 lookup of RemapCurve, created once in CheckResources and refilled every frame by
    /// UpdateCurve.
    /// </summary>
    private Texture2D curveTex;

    public Shader DrawDarkness;

    public Shader DrawColor;

    public Shader CompositeDarkness;

    public Shader ClearShader;

    /// <summary>
    /// True when the graphics device version string starts with OpenGL; DrawOptimizedScreenQuad
    /// then negates each vertex y.
    /// </summary>
    private bool OpenGL;

    private Transform shoulderPivot;

    /// <summary>
    /// Position source for the player light; SetPlayerLight replaces a null value with this
    /// camera's own transform.
    /// </summary>
    private Transform lightOverlay;

    /// <summary>
    /// Stays null until the first WeaponEquipped event, which keeps the flashlight off in
    /// SetFlashlight.
    /// </summary>
    private Transform flashlightTransform;



    /// <summary>
    /// Builds or reuses the three materials from their shaders and creates the curve lookup on the
    /// first call, then reports whether the effect can run. When it cannot, ReportAutoDisable is
    /// called and OnRenderImage falls back to a plain copy.
    /// </summary>
    public override bool CheckResources()
    {
        CheckSupport();
        darknessMaterial = CheckShaderAndCreateMaterial(DrawDarkness, darknessMaterial);
        colorMaterial = CheckShaderAndCreateMaterial(DrawColor, colorMaterial);
        compositeMaterial = CheckShaderAndCreateMaterial(CompositeDarkness, compositeMaterial);
        if (curveTex == null)
        {
            // A linear, mip-free 256x1 texture holds the raw curve values. Bilinear filtering
            // interpolates between neighbouring samples, and clamping pins lookups outside 0 to 1
            // to the end texels.
            curveTex = new Texture2D(256, 1, TextureFormat.ARGB32, false, true);
            curveTex.filterMode = FilterMode.Bilinear;
            curveTex.wrapMode = TextureWrapMode.Clamp;
            // DontSave keeps the generated texture out of scenes and saved assets, which matters
            // because the component also runs in edit mode.
            curveTex.hideFlags = HideFlags.DontSave;
        }
        if (!isSupported)
        {
            ReportAutoDisable();
        }
        return isSupported;
    }

    /// <summary>
    /// Sets the starting intensity, detects OpenGL, subscribes to the player-start and weapon
    /// events, and looks up tagged scene objects. The LightManager-tagged object must exist, since
    /// GetComponent is called directly on the lookup result and NewSetLights uses it every frame.
    /// The shoulder and overlay lookups may fail here and be filled in later by PlayerStarting.
    /// </summary>
    private void Start()
    {
        Intensity = StartingIntensity;
        OpenGL = SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL");
        events_manager.onPlayerStarting += PlayerStarting;
        events_manager.WeaponEquipped += WeaponEquipped;
        var shoulderObj = GameObject.FindGameObjectWithTag("shoulderPivot");
        if (shoulderObj != null)
        {
            shoulderPivot = shoulderObj.transform;
        }
        var lightOverlayObj = GameObject.FindGameObjectWithTag("PlayerLightOverlay");
        if (lightOverlayObj != null)
        {
            lightOverlay = lightOverlayObj.transform;
        }
        lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
    }

    private void WeaponEquipped(Weapon weapon)
    {
        // Only the flashlight transform of the new weapon is kept; SetFlashlight reads its
        // position and local x axis each frame.
        flashlightTransform = weapon.Model.Flashlight.transform;
    }

    /// <summary>
    /// Looks both tagged objects up again when a player starts, so the light follows the newly
    /// spawned player. Unlike Start, these lookups expect both tags to be present.
    /// </summary>
    private void PlayerStarting(GameObject player)
    {
        shoulderPivot = GameObject.FindGameObjectWithTag("shoulderPivot").transform;
        lightOverlay = GameObject.FindGameObjectWithTag("PlayerLightOverlay").transform;
    }

    /// <summary>
    /// Samples RemapCurve at evenly spaced points across its whole time span into curveTex and
    /// returns the factor that maps a curve time back into the 0 to 1 lookup range. With the
    /// default curve (keys at 0 and 2) the range is 2, texel k holds the curve value at time
    /// 2k/255, and the result 0.5 is sent as _RangeScale.
    /// </summary>
    public float UpdateCurve()
    {
        float range = 1f;
        if (RemapCurve == null)
        {
            RemapCurve = new AnimationCurve(new[]
            {
                new Keyframe(0f, 0f),
                new Keyframe(2f, 1f)
            });
        }
        if (RemapCurve != null)
        {
            if (RemapCurve.length > 0)
            {
                // The time of the last key is used as the end of the span.
                range = RemapCurve[RemapCurve.length - 1].time;
            }
            // i walks from 0 toward 1 in steps of 1/255; i*range converts it to curve time, and
            // floor(i*255) gives the texel column.
            for (var i = 0f; i <= 1f; i += 1f / 255f)
            {
                var c = RemapCurve.Evaluate(i * 1f * range);
                curveTex.SetPixel(Mathf.FloorToInt(i * 255f), 0, new Color(c, c, c));
            }
            // Apply uploads the written pixels to the GPU; without it the shader would keep
            // sampling the previous contents.
            curveTex.Apply();
        }
        return 1f / range;
    }

    /// <summary>
    /// Per-frame entry point. It passes the image through untouched when resources are missing.
    /// Otherwise it renders the two light masks at source resolution, sets the shared composite
    /// parameters and composites into destination.
    /// </summary>
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (!CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }
        // Both masks are temporary textures without a depth buffer. They are released only after
        // Composite has blitted, because the composite shader samples them.
        var darknessTexture =
            RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.Default);
        var colorTexture =
            RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.Default);
        compositeMaterial.SetFloat("_IntensityCap", IntensityCap);
        compositeMaterial.SetFloat("_Intensity", Intensity);
        // The lookup is rebuilt every frame, so edits to RemapCurve show up at once, in edit mode
        // as well.
        var range = UpdateCurve();
        compositeMaterial.SetFloat("_RangeScale", range);
        compositeMaterial.SetTexture("_Curve", curveTex);
        compositeMaterial.SetFloat("_FlashlightDepth", FlashlightDepth);
        DrawOverlayQuads(darknessTexture, colorTexture);
        Composite(source, darknessTexture, colorTexture, destination);
        RenderTexture.ReleaseTemporary(darknessTexture);
        RenderTexture.ReleaseTemporary(colorTexture);
    }

    /// <summary>
    /// Binds the two masks and sets or disables the flashlight parameters before the Blit, because
    /// Blit draws with the material's current properties.
    /// </summary>
    private void Composite(RenderTexture source, RenderTexture darkness, RenderTexture color,
                           RenderTexture destination)
    {
        compositeMaterial.SetTexture("_LightTex", darkness);
        compositeMaterial.SetTexture("_ColorTex", color);
        SetFlashlight();
        Graphics.Blit(source, destination, compositeMaterial);
    }

    /// <summary>
    /// Renders the darkness mask, then the color mask, each in an orthographic GL projection with
    /// the player light first and scene lights after. Both are cleared to white first, so areas
    /// with no light shape read as white. PushMatrix and PopMatrix restore the GL matrices, and the
    /// target is reset to null between the two passes.
    /// </summary>
    private void DrawOverlayQuads(RenderTexture darkness, RenderTexture color)
    {
        Graphics.SetRenderTarget(darkness);
        GL.PushMatrix();
        GL.LoadOrtho();
        ClearToWhite();
        NewSetPlayerLight(true);
        NewSetLights(true);
        GL.PopMatrix();
        Graphics.SetRenderTarget(null);
        Graphics.SetRenderTarget(color);
        GL.PushMatrix();
        GL.LoadOrtho();
        ClearToWhite();
        NewSetPlayerLight(false);
        NewSetLights(false);
        GL.PopMatrix();
        Graphics.SetRenderTarget(null);
    }

    /// <summary>
    /// Clears only the color buffer of the current render target, leaving depth as it is;
    /// ClearToWhite does the same with white.
    /// </summary>
    private void ClearToBlack()
    {
        GL.Clear(false, true, Color.black);
    }

    private void ClearToWhite()
    {
        GL.Clear(false, true, Color.white);
    }

    /// <summary>
    /// Draws a quad from -1 to 1 with darknessMaterial, taking each corner's texture coordinate
    /// from m applied to the matching unit-square corner, so m decides where and how large the
    /// texture appears. Properties such as _MainTex must be set beforehand, because SetPass applies
    /// them.
    /// </summary>
    private void DrawScreenQuad(ref Matrix4x4 m)
    {
        darknessMaterial.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.Color(Color.white);
        var v4 = m.MultiplyPoint(new Vector3(0f, 1f, 0f));
        GL.TexCoord2(v4.x, v4.y);
        GL.Vertex3(-1f, -1f, 0f);
        var v3 = m.MultiplyPoint(new Vector3(1f, 1f, 0f));
        GL.TexCoord2(v3.x, v3.y);
        GL.Vertex3(1f, -1f, 0f);
        var v2 = m.MultiplyPoint(new Vector3(1f, 0f, 0f));
        GL.TexCoord2(v2.x, v2.y);
        GL.Vertex3(1f, 1f, 0f);
        var v1 = m.MultiplyPoint(new Vector3(0f, 0f, 0f));
        GL.TexCoord2(v1.x, v1.y);
        GL.Vertex3(-1f, 1f, 0f);
        GL.End();
    }

    /// <summary>
    /// Draws RoundLightTexture at intensity 1 over a fixed rectangle spanning x 0 to .99 and y 0 to
    /// 1 in the current projection.
    /// </summary>
    private void DrawTestQuad()
    {
        darknessMaterial.SetTexture("_MainTex", RoundLightTexture);
        darknessMaterial.SetFloat("_Intensity", 1f);
        darknessMaterial.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.Color(Color.white);
        GL.TexCoord2(0f, 1f);
        GL.Vertex3(0f, 0f, 0f);
        GL.TexCoord2(1f, 1f);
        GL.Vertex3(0f, 1f, 0f);
        GL.TexCoord2(1f, 0f);
        GL.Vertex3(.99f, 1f, 0f);
        GL.TexCoord2(0f, 0f);
        GL.Vertex3(.99f, 0f, 0f);
        GL.End();
    }

    /// <summary>
    /// Draws one textured quad through darknessMaterial when b is true and colorMaterial when
    /// false. Callers pass the corners as top-left, top-right, bottom-right, bottom-left, because
    /// the texture coordinates (0,1), (1,1), (1,0), (0,0) are tied to that order. The OpenGL branch
    /// negates each y; the other branch uses the points as given.
    /// </summary>
    private void DrawOptimizedScreenQuad(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, bool b)
    {
        if (OpenGL)
        {
            if (b)
            {
                darknessMaterial.SetPass(0);
            }
            else
            {
                colorMaterial.SetPass(0);
            }
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);
            GL.TexCoord2(0f, 1f);
            GL.Vertex3(p1.x, -p1.y, 0f);
            GL.TexCoord2(1f, 1f);
            GL.Vertex3(p2.x, -p2.y, 0f);
            GL.TexCoord2(1f, 0f);
            GL.Vertex3(p3.x, -p3.y, 0f);
            GL.TexCoord2(0f, 0f);
            GL.Vertex3(p4.x, -p4.y, 0f);
            GL.End();
        }
        else
        {
            if (b)
            {
                darknessMaterial.SetPass(0);
            }
            else
            {
                colorMaterial.SetPass(0);
            }
            GL.Begin(GL.QUADS);
            GL.Color(Color.white);
            GL.TexCoord2(0f, 1f);
            GL.Vertex3(p1.x, p1.y, 0f);
            GL.TexCoord2(1f, 1f);
            GL.Vertex3(p2.x, p2.y, 0f);
            GL.TexCoord2(1f, 0f);
            GL.Vertex3(p3.x, p3.y, 0f);
            GL.TexCoord2(0f, 0f);
            GL.Vertex3(p4.x, p4.y, 0f);
            GL.End();
        }
    }
    /// <summary>
    /// Draws every light the LightManager reports inside the frustum, static lights first and
    /// dynamic ones after. Each light's bounds become an axis-aligned rectangle at the bounds'
    /// center depth, projected by this camera and converted to the -1 to 1 space. The frustum
    /// planes come from Camera.main, while projection uses this component's camera.
    /// </summary>
    private void NewSetLights(bool b)
    {
        var planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        var staticLights = lightManager.VisibleStaticLights(planes);
        for (var i = 0; i < staticLights.Count; i++)
        {
            var light = staticLights[i];
            var bounds = light.Bounds;
            var p1 = new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z);
            var p2 = new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z);
            var p3 = new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z);
            var p4 = new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z);
            p1 = camera.WorldToViewportPoint(p1);
            p2 = camera.WorldToViewportPoint(p2);
            p3 = camera.WorldToViewportPoint(p3);
            p4 = camera.WorldToViewportPoint(p4);
            p1 = NormalizedViewportToUnnormalizedViewport(p1);
            p2 = NormalizedViewportToUnnormalizedViewport(p2);
            p3 = NormalizedViewportToUnnormalizedViewport(p3);
            p4 = NormalizedViewportToUnnormalizedViewport(p4);
            if (b)
            {
                // Properties are set before the draw because DrawOptimizedScreenQuad calls
                // SetPass, which applies them. The color pass gets the texture and color but no
                // intensity.
                darknessMaterial.SetTexture("_MainTex", RoundLightTexture);
                darknessMaterial.SetFloat("_Intensity", light.Intensity);
                darknessMaterial.SetColor("_Color", light.Color);
            }
            else
            {
                colorMaterial.SetTexture("_MainTex", RoundLightTexture);
                colorMaterial.SetColor("_Color", light.Color);
            }
            DrawOptimizedScreenQuad(p1, p2, p3, p4, b);
        }
        // Dynamic lights go through the same steps, using their own Bounds, Intensity and Color.
        var dynamicLights = lightManager.VisibleDynamicLights(planes);
        for (int i = 0; i < dynamicLights.Count; i++)
        {
            DynamicLightOverlay dynamicLight = dynamicLights[i];
            var bounds = dynamicLight.Bounds;
            var p1 = new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z);
            var p2 = new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y + bounds.extents.y, bounds.center.z);
            var p3 = new Vector3(bounds.center.x + bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z);
            var p4 = new Vector3(bounds.center.x - bounds.extents.x, bounds.center.y - bounds.extents.y, bounds.center.z);
            p1 = camera.WorldToViewportPoint(p1);
            p2 = camera.WorldToViewportPoint(p2);
            p3 = camera.WorldToViewportPoint(p3);
            p4 = camera.WorldToViewportPoint(p4);
            p1 = NormalizedViewportToUnnormalizedViewport(p1);
            p2 = NormalizedViewportToUnnormalizedViewport(p2);
            p3 = NormalizedViewportToUnnormalizedViewport(p3);
            p4 = NormalizedViewportToUnnormalizedViewport(p4);
            if (b)
            {
                darknessMaterial.SetTexture("_MainTex", RoundLightTexture);
                darknessMaterial.SetFloat("_Intensity", dynamicLight.Intensity);
                darknessMaterial.SetColor("_Color", dynamicLight.Color);
            }
            else
            {
                colorMaterial.SetTexture("_MainTex", RoundLightTexture);
                colorMaterial.SetColor("_Color", dynamicLight.Color);
            }
            DrawOptimizedScreenQuad(p1, p2, p3, p4, b);
        }
    }

    /// <summary>
    /// Draws visible lights with DrawScreenQuad, describing each light's placement as a texture
    /// matrix instead of quad corners. Width and height are the reciprocals of the light's viewport
    /// size, so a light spanning a quarter of the screen width gets an x scale of 4.
    /// </summary>
    private void SetLights()
    {
        var planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        var staticLights = lightManager.VisibleStaticLights(planes);
        for (var i = 0; i < staticLights.Count; i++)
        {
            var light = staticLights[i];
            var bounds = light.Bounds;
            // Subtracting half lets CreateLightMatrix map the light center to texture coordinate
            // (0.5, 0.5).
            var screenPoint = camera.WorldToViewportPoint(bounds.center) - new Vector3(.5f, .5f);
            Matrix4x4 m;
            var lowPoint = new Vector3(bounds.center.x - bounds.extents.x,
                bounds.center.y - bounds.extents.y, bounds.center.z);
            var highPoint = new Vector3(bounds.center.x + bounds.extents.x,
                bounds.center.y + bounds.extents.y, bounds.center.z);
            var lowPointScreen = camera.WorldToViewportPoint(lowPoint);
            var highPointScreen = camera.WorldToViewportPoint(highPoint);
            var width = 1f / Mathf.Abs(highPointScreen.x - lowPointScreen.x);
            var height = 1f / Mathf.Abs(highPointScreen.y - lowPointScreen.y);
            CreateLightMatrix(screenPoint, new Vector2(width, height), out m);
            darknessMaterial.SetTexture("_MainTex", RoundLightTexture);
            darknessMaterial.SetFloat("_Intensity", light.Intensity);
            DrawScreenQuad(ref m);
        }
        var dynamicLights = lightManager.VisibleDynamicLights(planes);
        for (int i = 0; i < dynamicLights.Count; i++)
        {
            DynamicLightOverlay dynamicLight = dynamicLights[i];
            var bounds = dynamicLight.Bounds;
            Matrix4x4 m;
            var screenPoint = camera.WorldToViewportPoint(bounds.center) - new Vector3(.5f, .5f);
            var lowPoint = new Vector3(bounds.center.x - bounds.extents.x,
                bounds.center.y - bounds.extents.y, bounds.center.z);
            var highPoint = new Vector3(bounds.center.x + bounds.extents.x,
                bounds.center.y + bounds.extents.y, bounds.center.z);
            var lowPointScreen = camera.WorldToViewportPoint(lowPoint);
            var highPointScreen = camera.WorldToViewportPoint(highPoint);
            var width = 1f / Mathf.Abs(highPointScreen.x - lowPointScreen.x);
            var height = 1f / Mathf.Abs(highPointScreen.y - lowPointScreen.y);
            CreateLightMatrix(screenPoint, new Vector2(width, height), out m);
            darknessMaterial.SetTexture("_MainTex", RoundLightTexture);
            darknessMaterial.SetFloat("_Intensity", dynamicLight.Intensity);
            DrawScreenQuad(ref m);
        }
    }

    /// <summary>
    /// Gives the composite shader the flashlight: a texture matrix centered on the flashlight's
    /// viewport position, rotated to its aim and scaled by FlashlightRadius, plus a distance to the
    /// first LevelGeometry hit along the aim. When the flashlight is off, or no weapon has been
    /// equipped, only _FlashlightOn is set, to 0.
    /// </summary>
    private void SetFlashlight()
    {
        if (FlashlightOn && flashlightTransform != null)
        {
            // The flashlight's local x axis in world space serves as its aim.
            var direction = flashlightTransform.TransformDirection(new Vector3(1f, 0f, 0f));
            var torchPos = direction;
            var atan2 = Mathf.Atan2(torchPos.y, torchPos.x);
            // The aim angle is negated and shifted by 180 degrees before it becomes a z rotation:
            // an aim along +x gives 180, and an aim along +y gives 90.
            atan2 = (-atan2) * Mathf.Rad2Deg + 180f;
            var rotation = Quaternion.AngleAxis(atan2, new Vector3(0f, 0f, 1f));
            var position = new Vector3(flashlightTransform.position.x, flashlightTransform.position.y,
                flashlightTransform.position.z);
            var screenpoint = camera.WorldToViewportPoint(position) - new Vector3(.5f, .5f, 0f);
            var scale = CalculateScale(position - new Vector3(FlashlightRadius, FlashlightRadius, 0),
                position + new Vector3(FlashlightRadius, FlashlightRadius, 0));
            Vector2 flip;
            // Aims toward positive x scale texture y by -1; all other aims leave it unscaled.
            if (direction.x > 0)
            {
                flip = new Vector2(1f, -1f);
            }
            else
            {
                flip = new Vector2(1f, 1f);
            }
            Matrix4x4 m;
            CreateTextureMatrix(screenpoint, rotation, scale, flip, out m);
            compositeMaterial.SetMatrix("_FlashlightTransform", m);
            // By the construction in CreateTextureMatrix, the flashlight's own viewport point
            // lands at the texture center (0.5, 0.5, 0), and it is sent as _Point.
            var point = m.MultiplyPoint(camera.WorldToViewportPoint(position));
            var layerMask = 1 << LayerMask.NameToLayer("LevelGeometry");
            var backDirection = direction;
            backDirection.z = 0f;
            RaycastHit hit;
            var distance = 0f;
            var normalized = new Vector3(direction.x, direction.y, 0f);
            normalized.Normalize();
            // The ray starts half a unit behind the flashlight along its xy aim, reaches up to 10
            // units and tests only the LevelGeometry layer. On a hit, the distance is measured in
            // flashlight texture space between _Point and the hit point; with no hit, 10 is used.
            if (Physics.Raycast(position - (normalized * .5f), backDirection, out hit, 10f, layerMask))
            {
                var point2 = m.MultiplyPoint(camera.WorldToViewportPoint(hit.point));
                var vectorPoint = new Vector2(point.x, point.y);
                var vectorPoint2 = new Vector2(point2.x, point2.y);
                distance = (vectorPoint2 - vectorPoint).magnitude;
            }
            else
            {
                distance = 10f;
            }
            // A margin of .1 is added to the distance before it is sent.
            compositeMaterial.SetFloat("_Distance", distance + .1f);
            compositeMaterial.SetVector("_Point", point);
            compositeMaterial.SetFloat("_FlashlightOn", 1f);
            compositeMaterial.SetFloat("_FlashlightIntensity", FlashlightIntensity);
            compositeMaterial.SetTexture("_FlashlightTex", FlashlightTexture);
        }
        else
        {
            compositeMaterial.SetFloat("_FlashlightOn", 0f);
        }
    }

    /// <summary>
    /// Draws the player light with DrawScreenQuad through a texture matrix built from lightOverlay
    /// and PlayerLightRadius. With no overlay found, it uses the fixed point (.5, .5, 0) and adopts
    /// this camera's transform as lightOverlay, so later calls, including NewSetPlayerLight, follow
    /// the camera.
    /// </summary>
    private void SetPlayerLight()
    {
        Vector3 screenPoint;
        if (lightOverlay != null)
        {
            screenPoint = camera.WorldToViewportPoint(lightOverlay.position) - new Vector3(.5f, .5f, 0f);
        }
        else
        {
            screenPoint = new Vector3(.5f, .5f, 0f);
            lightOverlay = transform;
        }
        var scale = CalculateScale(lightOverlay.position - new Vector3(PlayerLightRadius, PlayerLightRadius, 0f),
            lightOverlay.position + new Vector3(PlayerLightRadius, PlayerLightRadius, 0f));
        Matrix4x4 m;
        CreateTextureMatrix(screenPoint, Quaternion.identity, scale, Vector2.one, out m);
        darknessMaterial.SetTexture("_MainTex", PlayerLightTexture);
        darknessMaterial.SetFloat("_Intensity", PlayerlightIntensity);
        DrawScreenQuad(ref m);
    }

    /// <summary>
    /// Draws the player light as a square of side 2 × PlayerLightRadius around lightOverlay, in
    /// white, with PlayerlightIntensity in the darkness pass. If lightOverlay is null, all four
    /// corners stay at zero and the quad has no area.
    /// </summary>
    private void NewSetPlayerLight(bool b)
    {
        var topLeft = Vector3.zero;
        var topRight = Vector3.zero;
        var bottomRight = Vector3.zero;
        var bottomLeft = Vector3.zero;
        if (lightOverlay != null)
        {
            topLeft = camera.WorldToViewportPoint(lightOverlay.position + new Vector3(-PlayerLightRadius, PlayerLightRadius, 0f));
            topRight = camera.WorldToViewportPoint(lightOverlay.position + new Vector3(PlayerLightRadius, PlayerLightRadius, 0f));
            bottomRight = camera.WorldToViewportPoint(lightOverlay.position + new Vector3(PlayerLightRadius, -PlayerLightRadius, 0f));
            bottomLeft = camera.WorldToViewportPoint(lightOverlay.position + new Vector3(-PlayerLightRadius, -PlayerLightRadius, 0f));
            topLeft = NormalizedViewportToUnnormalizedViewport(topLeft);
            topRight = NormalizedViewportToUnnormalizedViewport(topRight);
            bottomRight = NormalizedViewportToUnnormalizedViewport(bottomRight);
            bottomLeft = NormalizedViewportToUnnormalizedViewport(bottomLeft);
        }
        if (b)
        {
            darknessMaterial.SetTexture("_MainTex", PlayerLightTexture);
            darknessMaterial.SetFloat("_Intensity", PlayerlightIntensity);
            darknessMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        }
        else
        {
            colorMaterial.SetTexture("_MainTex", PlayerLightTexture);
            colorMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
        }
        DrawOptimizedScreenQuad(topLeft, topRight, bottomRight, bottomLeft, b);
    }

    /// <summary>
    /// Maps a viewport point (0 to 1, y up) into the -1 to 1 range with y reversed, keeping depth:
    /// (0.25, 0.75) becomes (-0.5, -0.5) and (0.5, 0.5) becomes (0, 0).
    /// </summary>
    private Vector3 NormalizedViewportToUnnormalizedViewport(Vector3 p)
    {
        return new Vector3((p.x * 2f) - 1f, ((1 - p.y) * 2f) - 1f, p.z);
    }

    /// <summary>
    /// Returns the reciprocals of the viewport width and height covered between two world points; a
    /// box covering half the screen width gives an x scale of 2.
    /// </summary>
    private Vector2 CalculateScale(Vector3 min, Vector3 max)
    {
        var minScreen = camera.WorldToViewportPoint(min);
        var maxScreen = camera.WorldToViewportPoint(max);
        var width = 1f / Mathf.Abs(maxScreen.x - minScreen.x);
        var height = 1f / Mathf.Abs(maxScreen.y - minScreen.y);
        return new Vector2(width, height);
    }

    /// <summary>
    /// Builds a matrix that takes viewport points into light texture coordinates. Read right to
    /// left, it subtracts position, subtracts (0.5, 0.5), scales then rotates, applies the flip,
    /// and adds (0.5, 0.5). Callers pass the viewport point minus (0.5, 0.5) as position, so that
    /// point maps to (0.5, 0.5), and a point 1/(2 × scale) away lands on a texture edge at 0 or 1.
    /// </summary>
    private void CreateTextureMatrix(Vector3 position, Quaternion rotation, Vector2 scale, Vector2 flip,
        out Matrix4x4 matrix)
    {
        var vector = new Vector3(.5f, .5f, 0f);
        var flipMatrix = Matrix4x4.TRS(-vector, Quaternion.identity, Vector3.one);
        var scaleMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(scale.x, scale.y, 1f));
        var mirrorMatrix = Matrix4x4.TRS(vector, Quaternion.identity, Vector3.one);
        var matrix2 = Matrix4x4.TRS(-position, Quaternion.identity, Vector3.one);
        var matrix3 = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(flip.x, flip.y, 1f));
        matrix = mirrorMatrix * matrix3 * scaleMatrix * flipMatrix * matrix2;
    }

    /// <summary>
    /// Works like CreateTextureMatrix without the rotation or flip, for the placement matrices
    /// built in SetLights.
    /// </summary>
    private void CreateLightMatrix(Vector3 position, Vector2 scale, out Matrix4x4 matrix)
    {
        var vector = new Vector3(.5f, .5f, 0f);
        var flipMatrix = Matrix4x4.TRS(-vector, Quaternion.identity, Vector3.one);
        var scaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1f));
        var mirrorMatrix = Matrix4x4.TRS(vector, Quaternion.identity, Vector3.one);
        var matrix2 = Matrix4x4.TRS(-position, Quaternion.identity, Vector3.one);
        matrix = mirrorMatrix * scaleMatrix * flipMatrix * matrix2;
    }
}
