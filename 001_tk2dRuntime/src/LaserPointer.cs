using UnityEngine;
using Edelweiss.DecalSystem;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class LaserPointer : MonoBehaviour {
    public GameObject StaticDecalsPrefab;
    public GameObject SkinnedDecalsPrefab;

    public Vector3 decalProjectorScale = new Vector3(.2f, 2, .2f);
    public float cullingAngle = 90;
    public float meshOffset = 0.001f;
    public float projectorOffset = 0;
    private DS_Decals decalsForStaticMeshes;
    private DecalsMesh decalsMesh;
    private DecalsMeshCutter decalsMeshCutter;
    private DS_SkinnedDecals decalsForSkinnedMeshes;
    private SkinnedDecalsMesh skinnedDecalsMesh;
    private SkinnedDecalsMeshCutter skinnedDecalsMeshCutter;
    private List<DecalProjector> decalProjectors = new List<DecalProjector>();
    private List<SkinnedDecalProjector> skinnedDecalProjectors = new List<SkinnedDecalProjector>();

    private LineRenderer theLaser;

    public float PointerLength = 2f;

    Mouse mouse;

    PlayerMovement playaMove;
    public DamageablePart currentTarget;
    LayerMask sceneMask;

    private void StartLaserDot() {
        events_manager.PlayerPressedWeaponSwitch += PlayerPressedWeaponSwitch;

        GameObject go = Instantiate(StaticDecalsPrefab) as GameObject;
        decalsForStaticMeshes = go.GetComponentInChildren<DS_Decals>();
        if (decalsForStaticMeshes != null) {
            decalsMesh = new DecalsMesh(decalsForStaticMeshes);
            decalsMeshCutter = new DecalsMeshCutter();
        } else {
            Debug.LogError("No static decals object found!");
        }

        go = Instantiate(SkinnedDecalsPrefab) as GameObject;
        decalsForSkinnedMeshes = go.GetComponentInChildren<DS_SkinnedDecals>();

        if (decalsForSkinnedMeshes != null) {
            skinnedDecalsMesh = new SkinnedDecalsMesh(decalsForSkinnedMeshes);
            skinnedDecalsMeshCutter = new SkinnedDecalsMeshCutter();
        }
    }

    void PlayerPressedWeaponSwitch(events_manager.WeaponSwitch weaponSwitch) {
        ClearProjectors();
        decalsForStaticMeshes.UpdateDecalsMeshes(decalsMesh);
        decalsForSkinnedMeshes.UpdateSkinnedDecalsMeshes(skinnedDecalsMesh);
    }

    private void GetMesh(out Mesh mesh, out GameObject meshObject, out SkinnedMeshRenderer skinnedMeshRenderer, RaycastHit hit) {
        SkinnedMeshRenderer smr = hit.collider.GetComponentInChildren<SkinnedMeshRenderer>();
        if (smr != null) {
            mesh = smr.sharedMesh;
            meshObject = hit.collider.gameObject;
            skinnedMeshRenderer = smr;
        } else {
            MeshFilter mf = hit.collider.GetComponent<MeshFilter>();
            meshObject = hit.collider.gameObject;
            if (mf == null && hit.transform.parent != null) {
                mf = hit.transform.parent.GetComponent<MeshFilter>();
                meshObject = hit.transform.parent.gameObject;
            }
            if (mf != null) {
                mesh = mf.sharedMesh;
                skinnedMeshRenderer = null;
            } else {
                mesh = null;
                skinnedMeshRenderer = null;
                meshObject = null;
            }
        }
    }

    private void CreateDot() {
        RaycastHit hit;
        Vector3 direction = transform.right * -1;
        if (Physics.Raycast(transform.position, direction, out hit, Mathf.Infinity)) {
            Mesh mesh = null;
            GameObject hitMeshObject = null;
            SkinnedMeshRenderer smr = null;
            GetMesh(out mesh, out hitMeshObject, out smr, hit);
            if (smr != null && mesh != null) {
                /////////////////////////////////////////////////////////////////////
                // Skinned decals.
                /////////////////////////////////////////////////////////////////////
                Vector3 projectorPosition = transform.position + direction * (hit.distance - projectorOffset);
                SkinnedDecalProjector skinnedDecalProjector = new SkinnedDecalProjector(projectorPosition, transform.rotation * Quaternion.Euler(0, 0, -90), decalProjectorScale, cullingAngle, meshOffset);
                skinnedDecalProjectors.Add(skinnedDecalProjector);
                skinnedDecalsMesh.AddProjector(skinnedDecalProjector);
                Matrix4x4 worldToLocalMatrix = hitMeshObject.transform.worldToLocalMatrix;
                Matrix4x4 localToWorldMatrix = hitMeshObject.transform.localToWorldMatrix;

                skinnedDecalsMesh.Add(mesh, smr.bones, SkinQuality.Auto, worldToLocalMatrix, localToWorldMatrix);
                skinnedDecalsMeshCutter.CutDecalsPlanes(skinnedDecalsMesh);
                skinnedDecalsMesh.OffsetActiveProjectorVertices();
            }
            if (smr == null && mesh != null) {
                /////////////////////////////////////////////////////////////////////
                // Normal decals.
                /////////////////////////////////////////////////////////////////////
                Vector3 projectorPosition = transform.position + direction * (hit.distance - projectorOffset);
                DecalProjector decalProjector = new DecalProjector(projectorPosition, transform.rotation * Quaternion.Euler(0, 0, -90), decalProjectorScale, cullingAngle, meshOffset);
                decalProjectors.Add(decalProjector);
                decalsMesh.AddProjector(decalProjector);
                Matrix4x4 worldToLocalMatrix = hitMeshObject.transform.worldToLocalMatrix;
                Matrix4x4 localToWorldMatrix = hitMeshObject.transform.localToWorldMatrix;

                decalsMesh.Add(mesh, worldToLocalMatrix, localToWorldMatrix);
                decalsMeshCutter.CutDecalsPlanes(decalsMesh);
                decalsMesh.OffsetActiveProjectorVertices();
            }
        }
    }

    private void ClearProjectors() {
        foreach (DecalProjector decalProjector in decalProjectors) {
            decalsMesh.RemoveProjector(decalProjector);
        }
        decalProjectors.Clear();

        foreach (SkinnedDecalProjector skinnedDecalProjector in skinnedDecalProjectors) {
            skinnedDecalsMesh.RemoveProjector(skinnedDecalProjector);
        }
        skinnedDecalProjectors.Clear();
    }

    private void UpdateLaserDot() {
        if (decalsForStaticMeshes == null) {
            return;
        }

        ClearProjectors();

        if (playaMove != null && playaMove.IronSighted) {
            CreateDot();
        }

        decalsForStaticMeshes.UpdateDecalsMeshes(decalsMesh);
        decalsForSkinnedMeshes.UpdateSkinnedDecalsMeshes(skinnedDecalsMesh);
    }

    // Use this for initialization
    void Awake() {
        theLaser = GetComponent<LineRenderer>();
        sceneMask = 1 << 11 |
               1 << 26;
        sceneMask = ~sceneMask;
        StartLaserDot();

        mouse = GameObject.FindGameObjectWithTag("UICamera").GetComponentInChildren<Mouse>();
    }

    void OnDestroy() {
        events_manager.PlayerPressedWeaponSwitch -= PlayerPressedWeaponSwitch;
    }

    void OnEnable() {
        if (!playaMove && GameObject.FindGameObjectWithTag("thePlayer")) {
            playaMove = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<PlayerMovement>();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!playaMove && GameObject.FindGameObjectWithTag("thePlayer")) {
            playaMove = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<PlayerMovement>();
            return;
        }

        UpdateLaserDot();

        currentTarget = null;

        theLaser.enabled = false;

        bool showPointer = playaMove != null && playaMove.IronSighted;
        if (showPointer) {
            theLaser.enabled = true;
        }

        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.right * -1, out hit, 20f, sceneMask)) {
            if (showPointer) {
                SetRendererLength(hit.distance);
            }
        }
    }

    void SetRendererLength(float thisDistance)
    {
        if (thisDistance < PointerLength)
        {
            theLaser.SetPosition(1, Vector3.right * -1 * thisDistance * .75f);
        } else {
            theLaser.SetPosition(1, Vector3.right * -1 * PointerLength);
        }
    }
}
